/*
 * Position, size and angle that an Adorner copies in and writes back.
 */
namespace TileMaster
{
    public interface IAdornedObject
    {
        double Angle { get; set; }
        double X { get; set; }
        double Y { get; set; }
        double Width { get; set; }
        double Height { get; set; }
    }
}

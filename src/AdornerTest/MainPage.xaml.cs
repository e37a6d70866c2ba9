using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TileMaster;

namespace AdornerTest
{
    public partial class MainPage : UserControl
    {
        private Adorner _adorner = new Adorner();

        public MainPage()
        {
            InitializeComponent();

            // disable the display
            _adorner.Width = 0;
            _adorner.Height = 0;

            // Fixed seed, so the pictures get the same tilts on every run. Next(50) - 25 gives
            // whole degrees from -25 to 24.
            Random rnd = new Random(1);

            // set the start angles
            foreach (Image img in panelDisplay.Children)
            {
                AdornedObject obj = new AdornedObject(img, rnd.Next(50) - 25);
                // The wrapper is kept in Tag, which the click handler casts back to
                // IAdornedObject.
                img.Tag = obj;
            }

            // add the adorner to the end of the list
            panelDisplay.Children.Add(_adorner);
        }

        private void Image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Image img = (Image)sender;

            // move to the end of the list, so it's displayed over the top
            panelDisplay.Children.Remove(img);
            // Inserting at Count - 1 puts the picture last among the pictures but still before the
            // adorner, which stays on top.
            panelDisplay.Children.Insert(panelDisplay.Children.Count - 1, img);

            _adorner.SetAdornedObject((IAdornedObject)img.Tag);

            // start the move drag, as if the user had clicked on the middle thumb
            _adorner.StartMoveDrag();
        }
    }
}

/*
 * Scrolls the enclosing ScrollView to the RadioGroupEnd marker whenever a radio button becomes
 * checked. ScrollToServiceOptions climbs from that marker through its ancestors and adds up the
 * space above it at each level until it reaches the ScrollView.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using ZXing.Net.Mobile.Forms;

namespace Lorredex.Consumer.Mobile.View.Screens.SendReceive
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SendReceiveOrderDetails : ContentView
    {
       public SendReceiveOrderDetails()
        {
            InitializeComponent();
        }
       private void MCC_Tapped(object sender, EventArgs e)
        {
            // Tapping only unchecks MCCRadio and leaves an unchecked button unchanged.
            if (MCCRadio.IsChecked)
            {
                MCCRadio.IsChecked = false;
            }

        }

        private void RadioButton_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            if (e.Value == true)
            {
                ScrollToServiceOptions();
            }
        }

        public void ScrollToServiceOptions()
        {
            var yPosition = RadioGroupEnd.Margin.Top;

            Element element = RadioGroupEnd;
            Element currentElement = RadioGroupEnd.Parent;

            // RadioGroupEnd needs a ScrollView ancestor, because the loop stops only when it
            // reaches one.
            do
            {
                var currentStackLayout = currentElement as StackLayout;
                if (currentStackLayout != null)
                {
                    // Each child above the current branch adds its height, its vertical margins
                    // and one spacing gap. For example, two 40-high children with spacing 6 add
                    // 92.
                    foreach (Xamarin.Forms.View child in currentStackLayout.Children)
                    {
                        if (child == element)
                            break;

                        yPosition += child.Height;
                        yPosition += child.Margin.Top + child.Margin.Bottom;
                        yPosition += currentStackLayout.Spacing;
                    }
                    yPosition += currentStackLayout.Padding.Top;
                }

                var currentView = currentElement as Xamarin.Forms.View;
                if (currentView != null)
                {
                    yPosition += currentView.Margin.Top;
                }


                // Element is moved up a level so that the next parent's child loop stops at the
                // branch that holds the marker.
                element = currentElement;
                currentElement = currentElement.Parent;
            } while (!(currentElement is ScrollView));

            (currentElement as ScrollView)?.ScrollToAsync(0, yPosition, true);
        }

    }
}

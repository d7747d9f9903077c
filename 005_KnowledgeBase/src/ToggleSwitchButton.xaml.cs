/*
 * A two-state switch control whose look and events follow one IsChecked dependency property.
 * Releasing the left mouse button flips the property. The change callback then shows or collapses
 * the fill rectangle, moves the knob border to the right when on and to the left when off, and
 * raises Checked or UnChecked. Setting IsChecked from code or a binding goes through the same
 * callback, so it updates the visuals and raises the events just as a click does.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace KnowledgeBase
{
    /// <summary>
    /// Interaction logic for ToggleSwitchButton.xaml
    /// </summary>
    public partial class ToggleSwitchButton
    {
        public event RoutedEventHandler Checked;//on state
        public event RoutedEventHandler UnChecked;//off state
        /// <summary>
        /// Defaults to false. WPF calls OnIsCheckedChanged only when the value actually changes, so
        /// assigning the same value raises no event.
        /// </summary>
        public static readonly DependencyProperty IsCheckedProperty =
    DependencyProperty.Register("IsChecked",
                                 typeof(bool),
                                 typeof(ToggleSwitchButton),
                                 new PropertyMetadata(false, OnIsCheckedChanged));

        public bool IsChecked
        {
            get { return (bool)GetValue(IsCheckedProperty); }
            set { SetValue(IsCheckedProperty, value); }
        }
        public ToggleSwitchButton()
        {
            InitializeComponent();
        }

        private static void OnIsCheckedChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            ToggleSwitchButton toggleSwitchButton = obj as ToggleSwitchButton;
            toggleSwitchButton.OnIsCheckedChanged(args);
        }

        private void OnIsCheckedChanged(DependencyPropertyChangedEventArgs args)
        {
            fillRectangle.Visibility = IsChecked ? Visibility.Visible : Visibility.Collapsed;
            slideBorder.HorizontalAlignment = IsChecked ? HorizontalAlignment.Right
                                                    : HorizontalAlignment.Left;

            // These are plain CLR events, invoked directly with a new RoutedEventArgs and not
            // routed through the element tree.
            if (IsChecked && Checked != null)
            {
                Checked(this, new RoutedEventArgs());
            }
            if (!IsChecked && UnChecked != null)
            {
                UnChecked(this, new RoutedEventArgs());
            }
        }
        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs args)
        {
            args.Handled = true;
            IsChecked = !IsChecked;
            base.OnMouseLeftButtonUp(args);
        }
    }
}

// Stand-in for the Silverlight runtime: the System.Windows.Controls types that the app calls, plain.
using System.Collections;
using System.Windows.Input;
using System.Windows.Media;

namespace System.Windows.Controls
{
    /// <summary>
    /// Imitates the Silverlight controls the app uses as plain properties, with no layout or
    /// drawing.
    /// </summary>
    public class Panel : FrameworkElement
    {
        public Brush Background { get; set; }
    }

    public class Grid : Panel
    {
    }

    public class UserControl : FrameworkElement
    {
    }

    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; }
    }

    public class ProgressBar : FrameworkElement
    {
        public double Value { get; set; }
        public double Maximum { get; set; }
    }

    public class Button : FrameworkElement
    {
        public ICommand Command { get; set; }
        public object CommandParameter { get; set; }

        /// <summary>
        /// As ButtonBase does, a click runs the command when its CanExecute allows.
        /// </summary>
        public override void Click(Point position)
        {
            // A null Command throws here, unlike Silverlight's ButtonBase, which then does
            // nothing.
            if (Command.CanExecute(CommandParameter))
            {
                Command.Execute(CommandParameter);
            }
        }
    }

    /// <summary>
    /// An index outside the items selects nothing.
    /// </summary>
    public class ListBox : FrameworkElement
    {
        private int selectedIndex = -1;

        public event EventHandler SelectionChanged;

        public IList ItemsSource { get; set; }
        public object SelectedItem
        {
            get { return selectedIndex >= 0 && selectedIndex < ItemsSource.Count ? ItemsSource[selectedIndex] : null; }
        }
        public int SelectedIndex
        {
            get { return selectedIndex; }
            set
            {
                if (selectedIndex != value)
                {
                    selectedIndex = value;
                    if (SelectionChanged != null)
                    {
                        SelectionChanged(this, EventArgs.Empty);
                    }
                }
            }
        }
    }
}

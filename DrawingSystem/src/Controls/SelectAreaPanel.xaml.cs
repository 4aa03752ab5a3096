/*
 * Lets the user edit a selection area's width and height in a panel placed next to that area, and
 * re-centres a four-corner entity in the parent area whenever such an edit changes its size.
 * Setters raise change notifications, and OnPropertyChanged turns user-driven size changes into a
 * move of the entity followed by SelectionSizeChanged. SetSelectionSize and SetCoordinates push
 * sizes in from outside under the changedOutside flag, so those only update the fields. Subclasses
 * supply the aspect-ratio math.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DrawingSystem.Controls
{
    /// <summary>
    /// Interaction logic for SelectAreaPanel.xaml
    /// </summary>
    public abstract partial class SelectAreaPanel : UserControl, INotifyPropertyChanged, ISelectAreaPanel
    {
        private readonly IDrawingController ctrl;
        private readonly IFourCorners entity;
        /// <summary>
        /// True while SetSelectionSize writes both sizes, so sizes taken from the entity do not
        /// move it again.
        /// </summary>
        private bool changedOutside;
        /// <summary>
        /// Kept as double so a ratio-derived size such as 133.33 is kept; the int properties round
        /// it for display.
        /// </summary>
        private double selectionWidth;
        private double selectionHeight;
        private string checkboxText;
        private double fieldWidth;

        /// <summary>
        /// An indeterminate (null) checkbox counts as off.
        /// </summary>
        public bool IsKeepARModeEnabled => KeepARMode.IsChecked ?? default;

        public event PropertyChangedEventHandler PropertyChanged;
        public event SelectionAreaChangedHandler SelectionSizeChanged;
        public event ApplyChangesHandler ApplyChanges;

        public int SelectionWidth
        {
            // Math.Round rounds halves to even by default, so 2.5 reads as 2.
            get => (int)System.Math.Round(selectionWidth);
            set
            {
                // Compares the new int with the unrounded field, so typing 133 over a stored
                // 133.33 still counts as a change.
                if (value != selectionWidth)
                {
                    selectionWidth = value;
                    // The derived height goes straight into the field, not through
                    // SelectionHeight, so it does not recompute the width in turn; a null result
                    // leaves the height as it was.
                    if (KeepARMode.IsChecked == true && CalculateHeight(value) is double height)
                    {
                        selectionHeight = height;
                        OnPropertyChanged(nameof(SelectionHeight));
                    }
                    OnPropertyChanged(nameof(SelectionWidth));
                }
            }
        }

        public int SelectionHeight
        {
            get => (int)System.Math.Round(selectionHeight);
            set
            {
                if (value != selectionHeight)
                {
                    selectionHeight = value;
                    if (KeepARMode.IsChecked == true && CalculateWidth(value) is double width)
                    {
                        selectionWidth = width;
                        OnPropertyChanged(nameof(SelectionWidth));
                    }
                    OnPropertyChanged(nameof(SelectionHeight));
                }
            }
        }

        public string CheckboxText
        {
            get => checkboxText;
            set
            {
                checkboxText = value;
                OnPropertyChanged(nameof(CheckboxText));
            }
        }

        public double FieldWidth
        {
            get => fieldWidth;
            set
            {
                fieldWidth = value;
                OnPropertyChanged(nameof(FieldWidth));
            }
        }

        public SelectAreaPanel(IDrawingController ctrl, IFourCorners entity)
        {
            this.ctrl = ctrl;
            this.entity = entity;
            // PanelLoaded raises SelectionSizeChanged once the panel is loaded, so listeners hear
            // of it before any edit.
            Loaded += PanelLoaded;
            InitializeComponent();
        }

        public List <UIElement> AsList()
        {
            return new List<UIElement>() { this };
        }

        public virtual void SetSelectionSize(Size size)
        {
            // The int casts drop fractions, so 120.9 becomes 120.
            changedOutside = true;
            SelectionWidth = (int)size.Width;
            SelectionHeight = (int)size.Height;
            changedOutside = false;
        }

        public void SetPosition(double left, double top)
        {
            Canvas.SetLeft(this, left);
            Canvas.SetTop(this, top);
        }

        protected void OnPropertyChanged(string propertyName)
        {
            // Only a size edit moves the area; a ratio-locked edit comes here twice, and the later
            // call returns early because the entity already has that size.
            if (!changedOutside && (propertyName == nameof(SelectionWidth) || propertyName == nameof(SelectionHeight)))
            {
                OnSelectionSizeChanged(new Size(SelectionWidth, SelectionHeight));
            }
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public void OkButtonClicked(object sender, RoutedEventArgs e)
        {
            ApplyChanges?.Invoke();
        }

        private static readonly Regex _regex = new Regex("\\d+");

        public void HandleTextInput(object sender, TextCompositionEventArgs e)
        {
            // Marking the input handled drops it, so only text that passes IsTextAllowed reaches
            // the field.
            e.Handled = !IsTextAllowed(e.Text);
        }

        public void SetCoordinates(Size selectionSize, Size areaSize)
        {
            // By default the panel is centred over the selection: Left 100, selection width 400
            // and panel width 200 give x = 100 + (400 - 200) / 2 = 200.
            var x = entity.Left + (selectionSize.Width - ActualWidth) / 2;
            var y = entity.Top + (selectionSize.Height - ActualHeight) / 2;

            // A selection narrower than the panel gets the panel beside it, 10 units away, on the
            // side with more room: in an 800-wide area, Left 500 and width 100 put the centre at
            // 550, past 400, so x = 500 - 200 - 10 = 290.
            if (selectionSize.Width < ActualWidth)
            {
                var middle = areaSize.Width / 2;
                if (entity.Left + selectionSize.Width / 2 > middle)
                {
                    x = entity.Left - ActualWidth - 10;
                }
                else
                {
                    x = entity.Right + 10;
                }
            }
            else if (selectionSize.Height < ActualHeight)
            {
                var middle = areaSize.Height / 2;
                if (entity.Top + selectionSize.Height / 2 > middle)
                {
                    y = entity.Top - ActualHeight - 10;
                }
                else
                {
                    y = entity.Bottom + 10;
                }
            }
            SetPosition(x, y);
            SetSelectionSize(selectionSize);
        }

        private static bool IsTextAllowed(string text)
        {
            // IsMatch is not anchored, so any text holding at least one digit passes.
            return _regex.IsMatch(text);
        }

        private void OnSelectionSizeChanged(Size size)
        {
            var w = size.Width;
            var h = size.Height;
            if (entity.Right - entity.Left == w && entity.Bottom - entity.Top == h)
            {
                return;
            }
            var parentSize = ctrl.ParentSize;

            // Centres the entity in the parent: a 1000x800 parent and a 200x100 size give Left
            // 400, Top 350, Right 600, Bottom 450.
            entity.Left = (parentSize.Width - w) / 2;
            entity.Top = (parentSize.Height - h) / 2;
            entity.Right = entity.Left + w;
            entity.Bottom = entity.Top + h;

            SelectionSizeChanged?.Invoke();
        }

        double ISelectAreaPanel.ActualWidth => ActualWidth;

        double ISelectAreaPanel.ActualHeight => ActualHeight;

        private void PanelLoaded(object sender, RoutedEventArgs e)
        {
            SelectionSizeChanged?.Invoke();
        }

        /// <summary>
        /// Return the other side under a locked aspect ratio, or null to leave it unchanged.
        /// </summary>
        protected abstract double? CalculateWidth(double height);
        protected abstract double? CalculateHeight(double width);
        public abstract void KeepARModeEnabled(object sender, RoutedEventArgs e);
    }
}

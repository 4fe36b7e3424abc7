// Small working replacement for the four controls of Xceed's WPF toolkit that the add-in's XAML
// uses (Extended.Wpf.Toolkit is not served here), with only the members that the add-in uses.
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit")]

namespace Xceed.Wpf.Toolkit
{
    /// <summary>
    /// A text box whose text and Value stay in step: typed text sets Value, Value sets the text,
    /// and ValueChanged is raised when Value changes. Empty text is a null Value; text that
    /// cannot be read, or a Value out of range, is put back to the text of the kept Value.
    /// </summary>
    public abstract class UpDownBase<T> : TextBox where T : struct
    {
        private T? value;
        private bool writing;

        public event RoutedPropertyChangedEventHandler<object> ValueChanged;

        public T? Value
        {
            get => value;
            set => Update(value, true);
        }

        protected abstract bool TryParse(string text, out T parsed);

        protected virtual T? Coerce(T? next) => next;

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            if (writing)
                return;
            if (string.IsNullOrEmpty(Text))
                Update(null, false);
            else if (TryParse(Text, out T parsed))
                Update(parsed, !Equals(Coerce(parsed), (T?)parsed));
            else
                Update(value, true);
        }

        private void Update(T? next, bool writeText)
        {
            next = Coerce(next);
            if (writeText)
            {
                writing = true;
                Text = next?.ToString() ?? "";
                writing = false;
            }
            if (Equals(next, value))
                return;
            T? old = value;
            value = next;
            ValueChanged?.Invoke(this, new RoutedPropertyChangedEventArgs<object>(old, next));
        }
    }

    public class IntegerUpDown : UpDownBase<int>
    {
        public int? Minimum { get; set; }

        public int? Maximum { get; set; }

        public int? Increment { get; set; } = 1;

        public bool AllowSpin { get; set; } = true;

        public bool AllowTextInput
        {
            get => !IsReadOnly;
            set => IsReadOnly = !value;
        }

        protected override bool TryParse(string text, out int parsed) => int.TryParse(text, out parsed);

        protected override int? Coerce(int? next) => next == null ? null : Math.Min(Math.Max(next.Value, Minimum ?? int.MinValue), Maximum ?? int.MaxValue);

        /// <summary>
        /// The Up and Down keys step Value by Increment.
        /// </summary>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);
            if (AllowSpin && (e.Key == Key.Up || e.Key == Key.Down))
            {
                Value = (Value ?? 0) + (e.Key == Key.Up ? 1 : -1) * (Increment ?? 1);
                e.Handled = true;
            }
        }
    }

    public class DateTimeUpDown : UpDownBase<DateTime>
    {
        protected override bool TryParse(string text, out DateTime parsed) => DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.None, out parsed);
    }

    /// <summary>
    /// Shows the watermark as the background of an empty box.
    /// </summary>
    internal static class Watermarks
    {
        public static void Show(Control box, object watermark, bool empty)
        {
            if (empty && watermark != null)
                box.Background = new VisualBrush(new TextBlock { Text = watermark.ToString(), Foreground = Brushes.Gray })
                    { Stretch = Stretch.None, AlignmentX = AlignmentX.Left };
            else
                box.ClearValue(Control.BackgroundProperty);
        }
    }

    public class WatermarkTextBox : TextBox
    {
        private object watermark;

        public object Watermark
        {
            get => watermark;
            set
            {
                watermark = value;
                Watermarks.Show(this, value, string.IsNullOrEmpty(Text));
            }
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            Watermarks.Show(this, watermark, string.IsNullOrEmpty(Text));
        }
    }

    /// <summary>
    /// A PasswordBox (which is sealed) inside a control, keeping what is typed in Password.
    /// </summary>
    public class WatermarkPasswordBox : ContentControl
    {
        private readonly PasswordBox box = new PasswordBox();
        private object watermark;

        public WatermarkPasswordBox()
        {
            Content = box;
            box.PasswordChanged += (sender, e) => Watermarks.Show(box, watermark, box.Password.Length == 0);
        }

        public object Watermark
        {
            get => watermark;
            set
            {
                watermark = value;
                Watermarks.Show(box, value, box.Password.Length == 0);
            }
        }

        public string Password
        {
            get => box.Password;
            set => box.Password = value;
        }
    }
}

/*
 * Keeps a text caret for editing a WPF TextBlock. The caret is a character index into the text
 * plus a narrow rectangle placed on a Canvas at that index's pixel offset. Text is handled as
 * lines split on '\r', and each separator counts as one character. Moves and edits change only the
 * index and the text; the rectangle follows only when SetCoordinates or RecalculateSize runs.
 * SetPosition and the vertical moves read posX as the target column, so up/down keep the
 * horizontal pixel offset set last by SetCoordinates or SetPosition.
 */
using DrawingSystem.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace DrawingSystem.Entities
{
    class InputCursor
    {
        readonly TextBlock txt;
        /// <summary>
        /// Caret index into txt.Text, kept between 0 and Length inclusive by the left/right moves;
        /// a '\r' counts as one character here.
        /// </summary>
        int position = 0;
        /// <summary>
        /// Caret offset in pixels from the text origin; written by SetCoordinates and SetPosition,
        /// and read by GetLocalPos and GetLineNumByCoordinates as the target point.
        /// </summary>
        double posX = 0, posY = 0;

        public Shape Cursor { get; set; }
        public int Length => txt.Text.Length;

        public InputCursor(TextBlock txt)
        {
            this.txt = txt;
            FontInfo fi = GetFontInfo();
            // The caret is as tall as one line in the TextBlock's font, measured from a single
            // 'a'.
            Size size = TextSizeCalculator.CalculateTextSize("a", fi);

            Cursor = new System.Windows.Shapes.Rectangle
            {
                Stroke = Brushes.White,
                Fill = Brushes.Black,
                StrokeThickness = 1,
                Width = 3,
                Height = size.Height
            };
        }

        private FontInfo GetFontInfo()
        {
            return new FontInfo
            {
                family = txt.FontFamily,
                style = txt.FontStyle,
                weight = txt.FontWeight,
                stretch = txt.FontStretch,
                size = txt.FontSize,
                foreground = txt.Foreground
            };
        }

        public void RecalculateSize()
        {
            SetCoordinates(posX, posY);
        }

        public void MoveLeft()
        {
            position = Math.Max(position - 1, 0);
        }

        public void MoveRight()
        {
            position = Math.Min(position + 1, txt.Text.Length);
        }

        public void MoveUp()
        {
            string[] lines = txt.Text.Split('\r');
            int line = GetLineNum(lines, out var startChar);
            if (line > 0)
            {
                string targetLine = lines[line - 1];
                // find position
                int local_pos = GetLocalPos(targetLine);
                // add difference
                position = local_pos + startChar - lines[line - 1].Length - 1;
            }
        }

        public void MoveDown()
        {
            string[] lines = txt.Text.Split('\r');
            int line = GetLineNum(lines, out var startChar);
            // The next line starts at startChar plus this line's length and its '\r'.
            if (line < lines.Length - 1)
            {
                string targetLine = lines[line + 1];
                // find position
                int local_pos = GetLocalPos(targetLine);
                // add difference
                position = local_pos + startChar + lines[line].Length + 1;
            }
        }

        public void SetPosition(Point pos)
        {
            posX = pos.X;
            posY = pos.Y;
            string[] lines = txt.Text.Split('\r');
            // posY chooses the line, then posX chooses the column within it.
            int line = GetLineNumByCoordinates(lines, out var startChar);
            string targetLine = lines[line];
            int local_pos = GetLocalPos(targetLine);
            position = local_pos + startChar;
        }

        /// <summary>
        /// Grows a prefix until its width reaches posX, then snaps to the nearer character
        /// boundary; with 10-pixel characters, posX 14 lies 0.4 into the second character and gives
        /// 1, while posX 16 gives 2; posX of 0 or less gives 0, and past the line's end gives
        /// line.Length.
        /// </summary>
        private int GetLocalPos(string line)
        {
            FontInfo fi = GetFontInfo();

            double prev_size = 0;
            for (int i = 0; i <= line.Length; i++)
            {
                Size size = TextSizeCalculator.CalculateTextSize(line.Substring(0, i), fi);
                if (size.Width >= posX)
                {
                    if (i > 0)
                    {
                        double local_x = posX - prev_size;
                        double ch_size = TextSizeCalculator.CalculateTextSize(line.Substring(i - 1, 1), fi).Width;
                        if ((local_x / ch_size) < 0.5)
                        {
                            return i - 1;
                        }
                    }
                    return i;
                }
                prev_size = size.Width;
            }
            return line.Length;
        }

        private int GetLineNum(string[] lines, out int startChar)
        {
            int num_of_chars = 0;
            for (int i = 0; i < lines.Length; i++)
            {
                // Using <= keeps an index at the end of a line, just before its '\r', on that
                // line; the index after the '\r' begins the next line.
                if (position <= num_of_chars + lines[i].Length)
                {
                    startChar = num_of_chars;
                    return i;
                }
                num_of_chars += lines[i].Length;
                if (i < lines.Length - 1)
                {
                    num_of_chars++; // count '\r'
                }
            }
            startChar = num_of_chars;
            return lines.Length - 1;
        }

        private int GetLineNumByCoordinates(string[] lines, out int startChar)
        {
            FontInfo fi = GetFontInfo();
            double line_height = TextSizeCalculator.CalculateTextSize("a", fi).Height;
            int num_of_chars = 0;
            for (int i = 0; i < lines.Length; i++)
            {
                // A line is chosen once its bottom edge lies below posY, using the height of 'a'
                // for every line; a y below all lines falls through to the last line.
                if(line_height * (i + 1) > posY)
                {
                    startChar = num_of_chars;
                    return i;
                }
                num_of_chars += lines[i].Length;
                if (i < lines.Length - 1)
                {
                    num_of_chars++; // count '\r'
                }
            }
            startChar = num_of_chars;
            return lines.Length - 1;
        }

        /// <summary>
        /// x and y are the Canvas position of the text origin; posX and posY are rebuilt from the
        /// index and added to them.
        /// </summary>
        public void SetCoordinates(double x, double y)
        {
            string[] lines = txt.Text.Split('\r');
            int line = GetLineNum(lines, out var startChar);
            string curr_line = lines[line];
            int local_pos = position - startChar;
            posX = 0;
            posY = 0;

            FontInfo fi = GetFontInfo();

            Size size;
            // At column 0 there is no prefix to measure, so 'a' still supplies the line height
            // while posX stays 0.
            if (local_pos > 0)
            {
                size = TextSizeCalculator.CalculateTextSize(curr_line.Substring(0, local_pos), fi);
                posX = size.Width;
            }
            else
            {
                size = TextSizeCalculator.CalculateTextSize("a", fi);
            }
            posY = size.Height * line;
            Cursor.Height = size.Height;
            Canvas.SetLeft(Cursor, x + posX);
            Canvas.SetTop(Cursor, y + posY);
        }

        public void InsertChar(string ch)
        {
            int pos = position;
            if (pos == 0)
            {
                txt.Text = ch + txt.Text;
            }
            else if (pos >= Length)
            {
                txt.Text += ch;
            }
            else
            {
                txt.Text = txt.Text.Insert(position, ch);
            }
            position++;
        }

        public void RemoveBefore()
        {
            if (position > 0 && Length > 0)
            {
                // The index steps back first, so the removed character is the one before the
                // caret.
                position--;
                txt.Text = txt.Text.Remove(position, 1);
            }
        }

        public void RemoveAfter()
        {
            if (position < Length)
            {
                // Removes the character at the caret and leaves the index where it is.
                txt.Text = txt.Text.Remove(position, 1);
            }
        }

        public void ToggleVisibility()
        {
            // Hidden rather than Collapsed, so toggling does not change layout.
            if (Cursor.Visibility == Visibility.Visible)
                Hide();
            else
                Show();
        }

        public void Show()
        {
            Cursor.Visibility = Visibility.Visible;
        }

        public void Hide()
        {
            Cursor.Visibility = Visibility.Hidden;
        }
    }
}

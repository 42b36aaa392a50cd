/*
 * Static helpers for WinForms layout and text: aspect ratios of the primary screen's working area,
 * and translations of TextFormatFlags into a ContentAlignment or a GDI+ StringFormat. The members
 * share no state. Each one reads only its argument or Screen.PrimaryScreen at the moment it is
 * called, so the ratios follow taskbar and resolution changes.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;
using CalvoRio.Core.Extensions;

namespace CalvoRio.WinForms
{
    public static class WinFormUtility
    {
        /// <summary>
        /// Ratio of the longer side of the working area to the shorter, so it is above 1 for any
        /// non-square area whatever the orientation. A 1920 by 1040 area gives 1920 / 1040 ≈ 1.846,
        /// and a 1040 by 1920 portrait area gives the same.
        /// </summary>
        public static double AspectRatioX
        {
            get
            {
                double ratio = 0;

                Rectangle rect = Screen.PrimaryScreen.WorkingArea;
                double screenWidth = rect.Width;
                double screenHeight = rect.Height;
                // Neither branch runs when width equals height, so a square working area returns
                // the initial 0 rather than 1.
                if (screenWidth > screenHeight)
                {
                    ratio = screenWidth / screenHeight;
                }
                else if (screenWidth < screenHeight)
                {
                    ratio = screenHeight / screenWidth;
                }

                return ratio;
            }
        }

        /// <summary>
        /// Shorter side over longer, the reciprocal of AspectRatioX, so it lies between 0 and 1 for
        /// non-square areas. The 1920 by 1040 area gives 1040 / 1920 ≈ 0.542, and a square area
        /// again returns 0.
        /// </summary>
        public static double AspectRatioY
        {
            get
            {
                double ratio = 0;

                Rectangle rect = Screen.PrimaryScreen.WorkingArea;
                double screenWidth = rect.Width;
                double screenHeight = rect.Height;
                if (screenWidth > screenHeight)
                {
                    ratio = screenHeight / screenWidth;
                }
                else if (screenWidth < screenHeight)
                {
                    ratio = screenWidth / screenHeight;
                }

                return ratio;
            }
        }

        /// <summary>
        /// Picks the column first, testing HorizontalCenter before Right, then the row, testing
        /// VerticalCenter before Bottom, with top as the fallback. Left and Top have the value zero
        /// in TextFormatFlags, so they show only as the absence of the other flags. For example,
        /// HorizontalCenter | Bottom gives BottomCenter, and Right alone gives TopRight.
        /// </summary>
        public static ContentAlignment ContentAlignmentFromTextFormat(TextFormatFlags format)
        {
            // MiddleCenter is returned unchanged if none of the three column tests match.
            ContentAlignment alignment = ContentAlignment.MiddleCenter;
            if (format.Contains(TextFormatFlags.HorizontalCenter))
            {
                if (format.Contains(TextFormatFlags.VerticalCenter))
                {
                    alignment = ContentAlignment.MiddleCenter;
                }
                else if (format.Contains(TextFormatFlags.Bottom))
                {
                    alignment = ContentAlignment.BottomCenter;
                }
                else
                {
                    alignment = ContentAlignment.TopCenter;
                }
            }
            else if (format.Contains(TextFormatFlags.Right))
            {
                if (format.Contains(TextFormatFlags.VerticalCenter))
                {
                    alignment = ContentAlignment.MiddleRight;
                }
                else if (format.Contains(TextFormatFlags.Bottom))
                {
                    alignment = ContentAlignment.BottomRight;
                }
                else
                {
                    alignment = ContentAlignment.TopRight;
                }
            }
            else if (format.Contains(TextFormatFlags.Default))
            {
                if (format.Contains(TextFormatFlags.VerticalCenter))
                {
                    alignment = ContentAlignment.MiddleLeft;
                }
                else if (format.Contains(TextFormatFlags.Bottom))
                {
                    alignment = ContentAlignment.BottomLeft;
                }
                else
                {
                    alignment = ContentAlignment.TopLeft;
                }
            }

            return alignment;
        }


        /// <summary>
        /// Builds a new StringFormat, which the caller owns and should dispose, by mapping each
        /// group of flags in turn; within a group the first flag tested wins. For instance, Right |
        /// VerticalCenter | EndEllipsis | SingleLine yields Alignment Far, LineAlignment Center,
        /// Trimming EllipsisCharacter and the NoWrap flag.
        /// </summary>
        public static StringFormat TextFormatFlagsToStringFormat(TextFormatFlags flags)
        {
            StringFormat format = new StringFormat();

            // Horizontal alignment
            if (flags.Contains(TextFormatFlags.HorizontalCenter))
            {
                format.Alignment = StringAlignment.Center;
            }
            else if (flags.Contains(TextFormatFlags.Right))
            {
                format.Alignment = StringAlignment.Far;
            }
            else
            {
                format.Alignment = StringAlignment.Near;
            }

            // Vertical alignment
            if (flags.Contains(TextFormatFlags.Bottom))
            {
                format.LineAlignment = StringAlignment.Far;
            }
            else if (flags.Contains(TextFormatFlags.VerticalCenter))
            {
                format.LineAlignment = StringAlignment.Center;
            }
            else
            {
                format.LineAlignment = StringAlignment.Near;
            }

            // Ellipsis flags
            if (flags.Contains(TextFormatFlags.EndEllipsis))
            {
                format.Trimming = StringTrimming.EllipsisCharacter;
            }
            else if (flags.Contains(TextFormatFlags.PathEllipsis))
            {
                format.Trimming = StringTrimming.EllipsisPath;
            }
            else if (flags.Contains(TextFormatFlags.WordEllipsis))
            {
                format.Trimming = StringTrimming.EllipsisWord;
            }
            else
            {
                // With no ellipsis flag, text is still trimmed at the nearest character rather
                // than left untrimmed.
                format.Trimming = StringTrimming.Character;
            }

            // Hotkey and prefix handling
            if (flags.Contains(TextFormatFlags.NoPrefix))
            {
                format.HotkeyPrefix = HotkeyPrefix.None;
            }
            else if (flags.Contains(TextFormatFlags.HidePrefix))
            {
                format.HotkeyPrefix = HotkeyPrefix.Hide;
            }
            else
            {
                // Without NoPrefix or HidePrefix, an ampersand is drawn as an underline under the
                // next character.
                format.HotkeyPrefix = HotkeyPrefix.Show;
            }

            // Other formatting flags
            if (flags.Contains(TextFormatFlags.NoPadding))
            {
                format.FormatFlags |= StringFormatFlags.FitBlackBox;
            }

            // Additional formatting options
            if (flags.Contains(TextFormatFlags.SingleLine))
            {
                format.FormatFlags |= StringFormatFlags.NoWrap;
            }
            else if (flags.Contains(TextFormatFlags.TextBoxControl))
            {
                // TextBoxControl adds LineLimit only when SingleLine is absent, so NoWrap and
                // LineLimit are never set together.
                format.FormatFlags |= StringFormatFlags.LineLimit;
            }

            // Right-to-left reading order
            if (flags.Contains(TextFormatFlags.RightToLeft))
            {
                format.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
            }

            // No clipping
            if (flags.Contains(TextFormatFlags.NoClipping))
            {
                format.FormatFlags |= StringFormatFlags.NoClip;
            }

            return format;
        }
    }
}

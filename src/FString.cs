using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace txt_tool
{

    /// <summary>
    /// Renders one line of marked-up text at a baseline y and records its drawn width.
    /// </summary>
    public class FString
    {
        private FontStyle _FontStyle;

        private HorizontalAlignment _HorizontalAlignment;

        private float _TextWidth;

        /// <summary>
        /// Left alignment draws in a single pass.
        /// </summary>
        public FString() => _HorizontalAlignment = HorizontalAlignment.Left;

        public HorizontalAlignment HorizontalAlignment
        {
            get
            {
                return _HorizontalAlignment;
            }

            set
            {
                _HorizontalAlignment = value;
            }
        }


        /// <summary>
        /// Only meaningful after Draw has run; it holds the width of the last string drawn.
        /// </summary>
        public float TextWidth
        {
            get
            {
                return _TextWidth;
            }
        }


        // Draws text embedded with font and size changes denoted by
        // </TAG[font size]/text/>
        public void Draw(string s, Graphics g, Font font, Brush brush, float x, float y)
        {
            float fx = x, fy = y;
            int i;
            int iMax;
            PointF fSizeOrigin = new PointF(0f, 0f);
            string sText;
            float fHeight;
            int fLines;
            int fCellAscent;
            float fAscentFactor;
            float fNewSize;
            StringFormat oSF;
            int iEOS;
            SizeF oMeasuredWidth;
            string sTagFont;
            string sTagData;
            int iSizeTag;
            int iSizeCloseTag;
            int ibracket;
            int ibracketEnd;
            Font fmChange;
            bool bDraw;
            bool fChange;

            // Typographic format drops the default padding, so segment widths add up exactly when
            // placed side by side.
            oSF = (StringFormat)StringFormat.GenericTypographic.Clone();
            bDraw = false;
            iMax = 1;

            // Without this, spaces before a tag would measure as zero and the next segment would
            // overlap them.
            oSF.FormatFlags = StringFormatFlags.MeasureTrailingSpaces;

            _FontStyle = font.Style;

            try
            {
                // left aligned text is drawn at once, otherwise it is
                // measured on the first pass and drawn on the second
                bDraw = _HorizontalAlignment == HorizontalAlignment.Left;
                // Non-left alignment needs the total width before drawing, so a measuring pass
                // runs first.
                if (!bDraw)
                    iMax = 2;

                // Draw once/twice
                i = 1;
                while (i <= iMax)
                {
                    sText = s;
                    if (bDraw)
                    {
                        switch (_HorizontalAlignment)
                        {
                            case HorizontalAlignment.Center:
                                {
                                    // Uses the width measured on the first pass, so the text is
                                    // centred about x.
                                    fx = x - _TextWidth / 2f;
                                    break;
                                }

                            case HorizontalAlignment.Right:
                                {
                                    fx = x - _TextWidth;
                                    break;
                                }
                        }
                    }

                    while (true)
                    {
                        // Reset for every segment so a superscript rise or subscript drop applies
                        // only to its own tag and never accumulates.
                        fy = y;

                        // Set defaults. New fonts/sizes are created using these values
                        fNewSize = font.Size;
                        fChange = false;

                        // look for the start of a tag
                        iEOS = sText.IndexOf("</");

                        // The difference between the wanted baseline and the top of the text box
                        fHeight = font.GetHeight(g);

                        // The next lines convert the font's cell ascent from design units to
                        // pixels. For example, a height of 20, an ascent of 1800 and a line
                        // spacing of 2000 give 18, so drawing at y - 18 puts the baseline at y.
                        fLines = font.FontFamily.GetLineSpacing(font.Style);

                        // BaseLine of text, used to align baseline of different fonts
                        fCellAscent = font.FontFamily.GetCellAscent(font.Style);

                        // Factor in Font Units
                        fAscentFactor = fHeight * fCellAscent / fLines;

                        if (iEOS != -1)
                        {
                            // draw the plain text before the tag
                            oMeasuredWidth = g.MeasureString(sText.Substring(0, iEOS), font, fSizeOrigin, oSF);
                            if (bDraw)
                                g.DrawString(sText.Substring(0, iEOS), font, brush, fx, fy - fAscentFactor);
                            fx += oMeasuredWidth.Width;
                        }
                        else
                        {
                            // no tag left, draw the rest
                            if (bDraw)
                                g.DrawString(sText, font, brush, fx, fy - fAscentFactor);
                            // adjust the text width for measurement
                            fx += g.MeasureString(sText, font, fSizeOrigin, oSF).Width;
                            break;
                        }

                        // Skips the "</" so the tag name starts at index 0.
                        sText = sText.Substring(iEOS + 2);

                        iSizeTag = sText.IndexOf("/");
                        iSizeCloseTag = sText.IndexOf("/>");
                        // The tag name runs up to the first "/". If there is none, Substring
                        // throws and the catch ends the draw.
                        sTagFont = sText.Substring(0, iSizeTag);

                        // break out the font size
                        if (sTagFont.IndexOf('[') != -1)
                        {
                            ibracket = sTagFont.IndexOf('[');
                            ibracketEnd = sTagFont.IndexOf(']');
                            // The size sits between the brackets; for example, "BOLD[14]" gives
                            // 14.
                            fNewSize = Conversions.ToSingle(sTagFont.Substring(ibracket + 1, ibracketEnd - ibracket - 1));
                            // The name is the part before the bracket, such as "BOLD".
                            sTagFont = sText.Substring(0, ibracket);
                            fChange = true;
                        }

                        // The tag's text lies between the first "/" and the first "/>".
                        sTagData = sText.Substring(iSizeTag + 1, iSizeCloseTag - iSizeTag - 1);

                        // New string to check for other commands
                        sText = sText.Substring(iSizeCloseTag + 2);

                        switch (sTagFont.ToUpper())
                        {
                            case "SYM":
                                {
                                    fmChange = new Font("Symbol", fNewSize, _FontStyle);
                                    // "#n" in the data is replaced by the single character with
                                    // code n.
                                    if (sTagData.IndexOf("#") > -1)
                                        sTagData = Strings.Chr(Conversions.ToInteger(sTagData.Substring(sTagData.IndexOf("#") + 1))).ToString();
                                    // symbol apply a bit extra - 10% of the cap height
                                    fy -= (float)(0.1 * g.MeasureString(sTagData, fmChange, fSizeOrigin, oSF).Height);
                                    break;
                                }

                            case "TOP":
                                {
                                    // With no size given, the tag uses 70% of the base size; for
                                    // example, 10 pt becomes 7 pt.
                                    if (!fChange)
                                        fmChange = new Font(font.Name, (float)(font.Size * 0.7), _FontStyle);
                                    else
                                    {
                                        fmChange = new Font(font.Name, fNewSize, _FontStyle);
                                        // Cleared so the base font's ascent is kept and the tag is
                                        // only raised or lowered by its offset, not re-aligned to
                                        // the smaller font.
                                        fChange = false;
                                    }

                                    // superscript: apply a bit of a rise - 20% of the line height
                                    fy -= (float)(g.MeasureString(s, font, fSizeOrigin, oSF).Height * 0.2);
                                    break;
                                }

                            case "BOT":
                                {
                                    if (!fChange)
                                        fmChange = new Font(font.Name, (float)(font.Size * 0.7), _FontStyle);
                                    else
                                    {
                                        fmChange = new Font(font.Name, fNewSize, _FontStyle);
                                        fChange = false;
                                    }

                                    // subscript: apply a bit of a drop - 50% of the line height
                                    fy += (float)(g.MeasureString(s, font, fSizeOrigin, oSF).Height * 0.5);
                                    break;
                                }

                            case "BOLD":
                                {
                                    fmChange = new Font(font.Name, fNewSize, _FontStyle | FontStyle.Bold);
                                    break;
                                }

                            case "UNL":
                                {
                                    fmChange = new Font(font.Name, fNewSize, _FontStyle | FontStyle.Underline);
                                    break;
                                }

                            case "ITA":
                                {
                                    fmChange = new Font(font.Name, fNewSize, _FontStyle | FontStyle.Italic);
                                    break;
                                }

                            case "STO":
                                {
                                    fmChange = new Font(font.Name, fNewSize, _FontStyle | FontStyle.Strikeout);
                                    break;
                                }

                            // An unknown tag name keeps the current style and only applies any
                            // size change.
                            default:
                                {
                                    fmChange = new Font(font.Name, fNewSize, _FontStyle);
                                    break;
                                }
                        }


                        // if size changed then re-adjust for the change
                        if (fChange) 
                        {
                            // The difference between the wanted baseline and the top of the text box
                            fHeight = fmChange.GetHeight(g);

                            fLines = fmChange.FontFamily.GetLineSpacing(fmChange.Style);

                            // BaseLine of text, used to align baseline of different fonts
                            fCellAscent = fmChange.FontFamily.GetCellAscent(fmChange.Style);

                            // Factor in Font Units
                            fAscentFactor = fHeight * fCellAscent / fLines;
                        }


                        // only draw on the drawing pass
                        if (bDraw)
                            g.DrawString(sTagData, fmChange, brush, fx, fy - fAscentFactor);
                        // adjust the text width for measurement
                        fx += g.MeasureString(sTagData, fmChange, fSizeOrigin, oSF).Width;
                        fmChange.Dispose();
                    }

                    // Only the first pass starts at x, so its width is the one kept. For example,
                    // x = 100 and a final fx of 160 give 60, which the drawing pass then uses to
                    // offset the start.
                    if (i == 1)
                        _TextWidth = fx - x;
                    // Every pass after the first draws.
                    bDraw = true;
                    i += 1;
                }
            }
            catch (Exception)
            {
                // Any parse or drawing error is swallowed. Segments already drawn stay, and
                // _TextWidth keeps its previous value.
            }
            oSF.Dispose();
        }
    }
}

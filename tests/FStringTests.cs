/*
 * Checks FString by drawing marked-up strings on a white bitmap, boxing the dark pixels, and
 * comparing that box and the recorded TextWidth with GDI+ typographic measurements of the plain
 * pieces. Cases cover alignment about X, style tags, a size in brackets, raised and lowered text,
 * a symbol code and an open tag.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using txt_tool;
using Xunit;

public class FStringTests
{
    /// <summary>
    /// Tests expect left, centre or right edges at X and the ink's bottom near Y, so Y acts as the
    /// baseline.
    /// </summary>
    const float X = 300f, Y = 60f;
    static readonly Font Base = new Font(FontFamily.GenericSansSerif, 14f);

    // Draws s with f on a white bitmap at (X, Y) and returns the box around the ink.
    static Rectangle Ink(FString f, string s)
    {
        using (var bmp = new Bitmap(600, 120))
        {
            using (var g = Graphics.FromImage(bmp))
            {
                g.Clear(Color.White);
                f.Draw(s, g, Base, Brushes.Black, X, Y);
            }
            int left = bmp.Width, top = bmp.Height, right = -1, bottom = -1;
            for (int px = 0; px < bmp.Width; px++)
                for (int py = 0; py < bmp.Height; py++)
                    if (bmp.GetPixel(px, py).R < 128)
                    {
                        left = Math.Min(left, px); right = Math.Max(right, px);
                        top = Math.Min(top, py); bottom = Math.Max(bottom, py);
                    }
            // One is added because FromLTRB treats right and bottom as exclusive.
            return Rectangle.FromLTRB(left, top, right + 1, bottom + 1);
        }
    }

    static Rectangle Ink(string s) => Ink(new FString(), s);

    static float Width(string s, Font font)
    {
        using (var bmp = new Bitmap(1, 1))
        using (var g = Graphics.FromImage(bmp))
            return g.MeasureString(s, font, new PointF(0f, 0f), StringFormat.GenericTypographic).Width;
    }

    [Fact]
    public void DrawsPlainTextAndTagsLeftAlignedOnTheBaseline()
    {
        var ink = Ink("Hm</BOLD/Hm/>");
        Assert.InRange(ink.Left, X - 1, X + 3);
        Assert.InRange(ink.Bottom, Y - 2, Y + 2);
        // The right edge must pass plain "Hm" plus a bold part, yet stay under two plain pairs
        // with slack for bolder glyphs.
        Assert.InRange(ink.Right, X + Width("Hm", Base) + 5, X + Width("HmHm", Base) + 8);
        // Draw sets its own format flags on a copy, so the shared typographic format keeps its own.
        Assert.Equal(StringFormatFlags.FitBlackBox | StringFormatFlags.LineLimit | StringFormatFlags.NoClip,
            StringFormat.GenericTypographic.FormatFlags);
    }

    [Theory]
    [InlineData(HorizontalAlignment.Center)]
    [InlineData(HorizontalAlignment.Right)]
    public void CentresOrRightAlignsAboutX(HorizontalAlignment alignment)
    {
        var f = new FString { HorizontalAlignment = alignment };
        var ink = Ink(f, "Hm</ITA/Hm/>");
        float mid = (ink.Left + ink.Right) / 2f;
        if (alignment == HorizontalAlignment.Center)
            Assert.InRange(mid, X - 3, X + 3);
        else
            Assert.InRange(ink.Right, X - 3, X + 2);
        Assert.InRange(ink.Bottom, Y - 2, Y + 2);
    }

    [Theory]
    [InlineData(HorizontalAlignment.Left)]
    [InlineData(HorizontalAlignment.Center)]
    [InlineData(HorizontalAlignment.Right)]
    public void RecordsTheDrawnWidthWhateverTheAlignment(HorizontalAlignment alignment)
    {
        var f = new FString { HorizontalAlignment = alignment };
        Ink(f, "ab</UNL/cd/>");
        float expected = Width("ab", Base) + Width("cd", new Font(Base, FontStyle.Underline));
        // Precision 2 compares to two decimal places.
        Assert.Equal(expected, f.TextWidth, 2);
    }

    [Fact]
    public void ASizeInBracketsChangesTheSize()
    {
        var f = new FString();
        var big = Ink(f, "</ANY[28]/H/>");
        Assert.Equal(Width("H", new Font(Base.FontFamily, 28f)), f.TextWidth, 2);
        var plain = Ink("H");
        // Doubling 14 to 28 points should nearly double the ink height; 1.7 leaves room for glyph
        // shapes.
        Assert.True(big.Height > plain.Height * 1.7, $"{big.Height} against {plain.Height}");
        Assert.InRange(big.Bottom, Y - 2, Y + 2);
    }

    [Fact]
    public void TopRaisesAndBotDropsTheTagsTextFromTheBaseline()
    {
        var top = Ink("</TOP/2/>");
        var bot = Ink("</BOT/2/>");
        // A 3-pixel margin each side of Y separates a real shift from anti-aliasing.
        Assert.True(top.Bottom < Y - 3, $"TOP ends at {top.Bottom}");
        Assert.True(bot.Bottom > Y + 3, $"BOT ends at {bot.Bottom}");
    }

    [Fact]
    public void SymDrawsTheCharacterWithTheGivenCode()
    {
        var f = new FString();
        Ink(f, "</SYM/#87/>");
        // Code 87 is measured as "W" in the Symbol font, so the number after # is a decimal
        // character code.
        Assert.Equal(Width("W", new Font("Symbol", Base.Size)), f.TextWidth, 2);
    }

    [Fact]
    public void ATagWithNoClosingSlashEndsTheDrawAndKeepsTheWidth()
    {
        var f = new FString();
        Ink(f, "Hm");
        float before = f.TextWidth;
        var ink = Ink(f, "HmHmHm</BOLD");
        // The open tag ends the draw without updating TextWidth, which keeps the previous "Hm"
        // width, while the ink shows the text before it was drawn.
        Assert.Equal(before, f.TextWidth);
        Assert.True(ink.Width > before * 2, $"{ink.Width} drawn");
    }
}

/*
 * Parses the alignment name, picks an anchor x for it, then draws each marked-up argument with one
 * reused FString onto a white PNG, one line every 50 pixels, and prints the width FString records
 * after each draw.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using txt_tool;

// Usage: example.exe out.png Left|Center|Right "marked-up line" ["another line" ...]
// Draws the lines one under another on a white picture, saves it and prints each line's width.
static class Program
{
    static int Main(string[] args)
    {
        if (args.Length < 3)
        {
            Console.Error.WriteLine("usage: example.exe out.png Left|Center|Right \"line\" [\"line\" ...]");
            return 1;
        }
        // Enum.Parse ignores case here, so "center" works; a name outside the enum throws.
        var fstring = new FString { HorizontalAlignment = (HorizontalAlignment)Enum.Parse(typeof(HorizontalAlignment), args[1], true) };
        const int width = 800, lineHeight = 50;
        // The anchor is 20, 400 or 780 for an 800-pixel picture.
        float x = fstring.HorizontalAlignment == HorizontalAlignment.Left ? 20f
            : fstring.HorizontalAlignment == HorizontalAlignment.Center ? width / 2f : width - 20f;
        using (var font = new Font(FontFamily.GenericSansSerif, 16f))
        using (var bmp = new Bitmap(width, lineHeight * (args.Length - 2) + 20))
        {
            using (var g = Graphics.FromImage(bmp))
            {
                g.Clear(Color.White);
                for (int i = 2; i < args.Length; i++)
                {
                    // y steps by 50 from 50, so the third line sits at 150, inside the 170-pixel
                    // picture.
                    fstring.Draw(args[i], g, font, Brushes.Black, x, lineHeight * (i - 1));
                    Console.WriteLine($"{args[i]}: TextWidth {fstring.TextWidth}");
                }
            }
            bmp.Save(args[0], ImageFormat.Png);
        }
        return 0;
    }
}

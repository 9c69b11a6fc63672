using System.Windows.Forms;
using qualelia.View.Utility.Enums;

namespace qualelia.View.Utility
{
    /// <summary>Shortens a text with "..." so that it fits the width of a control.</summary>
    public static class EllipsisHandler
    {
        public const string EllipsisChars = "...";

        public static string Compact(string text, Control ctrl, EllipsisFormat options)
        {
            // The text is returned unchanged when it is null or empty, when no position bit of
            // Middle is set, or when it already fits.
            if (string.IsNullOrEmpty(text) || (options & EllipsisFormat.Middle) == 0 || Fits(text, ctrl))
                return text;

            // With Path the file name stays whole and only the folder part is shortened.
            string fixedEnd = string.Empty, shortened = text;
            if ((options & EllipsisFormat.Path) != 0)
            {
                int sep = text.LastIndexOfAny(new[] { '\\', '/' });
                if (sep >= 0)
                {
                    // The separator stays with the file part: "C:\data\report.txt" gives
                    // "\report.txt" fixed and "C:\data" to shorten.
                    fixedEnd = text.Substring(sep);
                    shortened = text.Substring(0, sep);
                }
            }

            bool word = (options & EllipsisFormat.Word) != 0;
            // Tries from the longest kept part down, so the first fit keeps the most text; each
            // try measures the text once.
            for (int keep = shortened.Length - 1; keep >= 0; keep--)
            {
                string start = string.Empty, end = string.Empty;
                switch (options & EllipsisFormat.Middle)
                {
                    case EllipsisFormat.End:
                        start = shortened.Substring(0, keep);
                        break;
                    case EllipsisFormat.Start:
                        end = shortened.Substring(shortened.Length - keep);
                        break;
                    default:
                        // For a middle cut the odd character goes to the start: keep 5 gives 3 at
                        // the start and 2 at the end.
                        start = shortened.Substring(0, keep - keep / 2);
                        end = shortened.Substring(shortened.Length - keep / 2);
                        break;
                }
                if (word)
                {
                    // Cut at word boundaries: drop a partial word next to the ellipsis.
                    int i = start.LastIndexOf(' ');
                    // Only a cut that falls inside a word, where the next original character is
                    // not a space, drops back to the last space.
                    if (start.Length > 0 && keep < shortened.Length && shortened[start.Length] != ' ')
                        start = i >= 0 ? start.Substring(0, i + 1) : string.Empty;
                    int j = end.IndexOf(' ');
                    if (end.Length > 0 && shortened.Length - end.Length > 0 && shortened[shortened.Length - end.Length - 1] != ' ')
                        end = j >= 0 ? end.Substring(j) : string.Empty;
                }
                string candidate = start + EllipsisChars + end + fixedEnd;
                if (Fits(candidate, ctrl))
                    return candidate;
            }
            // When nothing fits, only the ellipsis and the file part are left, and this result may
            // still be too wide.
            return EllipsisChars + fixedEnd;
        }

        private static bool Fits(string text, Control ctrl)
        {
            return TextRenderer.MeasureText(text, ctrl.Font).Width <= ctrl.ClientSize.Width;
        }
    }
}

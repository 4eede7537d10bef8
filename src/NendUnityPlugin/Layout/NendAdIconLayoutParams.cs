/*
 * Adds icon settings to the base layout parameters and writes them all into one delimited string:
 * the base fields first, then size, spacing flag, title visibility flag and title color, in that
 * order.
 */
using System.Text;

namespace NendUnityPlugin.Layout
{
    internal class NendAdIconLayoutParams : NendAdDefaultLayoutParams
    {
        internal int size;
        internal bool isSpaceEnabled = true;
        internal bool isTitleVisible = true;
        internal string titleColor = "#000000";

        internal override string Join(string delimiter)
        {
            StringBuilder layout = new StringBuilder(base.Join(delimiter));
            layout.Append(delimiter);
            layout.Append(size);
            layout.Append(delimiter);
            // The flags are written as lowercase "true"/"false", not bool.ToString's
            // "True"/"False"; with delimiter "," and size 60, the defaults append
            // ",60,true,true,#000000".
            layout.Append(isSpaceEnabled ? "true" : "false");
            layout.Append(delimiter);
            layout.Append(isTitleVisible ? "true" : "false");
            layout.Append(delimiter);
            layout.Append(titleColor);
            return layout.ToString();
        }
    }
}

/*
 * Bundles a color change for event handlers: the prior Color plus the new value as ColorHandler
 * ARGB and HSV, set only by the constructor.
 */
using System;
using System.Drawing;

namespace Shared.UI.Controls.ColorChooser
{
    public class ColorChangedEventArgs : EventArgs
    {
        public ColorChangedEventArgs(Color oldColor, ColorHandler.ARGB argb, ColorHandler.HSV HSV)
        {
            OldColor = oldColor;
            ARGB = argb;
            // The this prefix is needed because the parameter has the same name as the property.
            this.HSV = HSV;
        }

        public Color OldColor { get; private set; }

        public ColorHandler.ARGB ARGB { get; private set; }

        public ColorHandler.HSV HSV { get; private set; }
    }
}

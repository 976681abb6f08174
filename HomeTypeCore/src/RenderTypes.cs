/*
 * Kinds of render ordered with a submission (bit flags). Database builds and parses their text
 * with ToString() and the long names, so there are no aliases.
 */
using System;

namespace HomeTypeCore
{
    [Flags]
    public enum RenderTypes
    {
        StaticFrame = 1,
        Animation = 2,
        Panorama = 4,
        Stereo = 8
    }
}

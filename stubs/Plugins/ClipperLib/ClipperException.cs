// Stand-in for ClipperLib.ClipperException of Clipper 6: thrown for the calls Clipper 6 refuses.
using System;

namespace ClipperLib
{
    public class ClipperException : Exception
    {
        public ClipperException(string description) : base(description)
        {
        }
    }
}

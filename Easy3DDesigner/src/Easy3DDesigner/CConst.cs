/*
 * Shared numeric constants; c2PI is one full turn in radians.
 */
using System;

namespace Easy3DDesigner
{
    public static class CConst
    {
        public const double c2PI = 2.0 * Math.PI;
    }
}

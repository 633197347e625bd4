/*
 * Delegate types for interpolating values through a callback on doubles, and for changing a value
 * by reference.
 */
namespace Shared.Core.Common
{
    public delegate T DTweenApplyProgress<T>(T start, T end, DTweenCompute cbTweenCompute);

    public delegate double DTweenCompute(double start, double end);

    public delegate void ReferenceAction<T>(ref T v);
}

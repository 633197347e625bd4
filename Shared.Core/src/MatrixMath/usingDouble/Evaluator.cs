/*
 * Declares a parameterless Evaluator delegate that returns nothing, in the double-precision matrix
 * math namespace.
 */
namespace Shared.Core.MatrixMath.usingDouble {
    public delegate void Evaluator ();
}

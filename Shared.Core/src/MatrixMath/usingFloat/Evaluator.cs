/*
 * Declares a parameterless Evaluator delegate that returns nothing, in the single-precision matrix
 * math namespace.
 */
namespace Shared.Core.MatrixMath.usingFloat {
    public delegate void Evaluator ();
}

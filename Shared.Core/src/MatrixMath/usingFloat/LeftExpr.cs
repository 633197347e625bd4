/*
 * Writable expression base: Assign stores element (i, j) directly; CompileAssign emits IL before
 * (post false) and after (post true) the value.
 */
namespace Shared.Core.MatrixMath.usingFloat
{
  using System.Reflection.Emit;
  
  public abstract class LeftExpr : Expr
  {
    public abstract void Assign(int i, int j, float v);
    public abstract void CompileAssign(ILGenerator g, CompilerContext cc, bool post);
  }
}

/*
 * Copies every element of a source expression into a writable target, either directly in Eval or
 * as emitted IL in Compile. Compile works in two CompilerContext passes. The first pass reserves
 * two index locals and lets both sides do their own first-pass work. The second pass emits loops
 * over the source's size, with each store emitted as target pre-code, then the source value, then
 * target post-code.
 */
namespace Shared.Core.MatrixMath.usingFloat
{
  using System.Reflection.Emit;
  
  internal class MatrixAssignExpr : Expr
  {
    int iI;
    int iJ;
    Expr expr;
    LeftExpr lexpr;
    OpSize size;
  
    /// <summary>
    /// A target smaller than the source in either dimension throws SizeMismatchException; a larger
    /// target is accepted, and only the part covered by the source's size is written.
    /// </summary>
    internal MatrixAssignExpr(LeftExpr m, Expr e)
    {
      lexpr = m;
      expr = e;
      size = expr.Size;
      OpSize s = m.Size;
      if (s.rows < size.rows || s.cols < size.cols)
        throw new SizeMismatchException("Size mismatch in assignment.");
    }

    public override void Compile(ILGenerator g, CompilerContext cc)
    {
      // True only when both rows and cols exceed 1, which selects the nested loop; a 1x1 source
      // gets no loop at all.
      bool bothDimensionsAreVectors = ((size.rows > 1) && (size.cols > 1));

      if (cc.IsFirstPass())
      {
        iI = cc.AllocIndexVariable();
        iJ = cc.AllocIndexVariable();
        expr.Compile(g, cc);
        lexpr.CompileAssign(g, cc, true);
      }
      else
      {
        int iI = cc.GetIndexVariable(this.iI);
        int iJ = cc.GetIndexVariable(this.iJ);
        int i = cc.GetIndexVariable(0);
        int j = cc.GetIndexVariable(1);
        
        Label iloop = g.DefineLabel();
        Label jloop = g.DefineLabel();
      
        // Index slots 0 and 1 are pointed at this node's locals so that nested expressions read
        // these loop counters; the caller's i and j are restored at the end.
        cc.SetIndexVariable(0, iI);
        cc.SetIndexVariable(1, iJ);
      
        g.Emit(OpCodes.Ldc_I4_0);
        g.Emit(OpCodes.Stloc, iI);
        g.Emit(OpCodes.Ldc_I4_0);
        g.Emit(OpCodes.Stloc, iJ);
        if (bothDimensionsAreVectors)
        {
          // Iteratively perform operations on all matrix elements.
          g.MarkLabel(jloop);                
          // The loops test after the body, so each body runs at least once; for a 2x3 source the
          // body is emitted once and runs 6 times, with iJ reset to 0 at the start of each row.
          g.Emit(OpCodes.Ldc_I4_0);               
          g.Emit(OpCodes.Stloc, iJ);
          g.MarkLabel(iloop);
          
          lexpr.CompileAssign(g, cc, false);
          expr.Compile(g, cc);
          lexpr.CompileAssign(g, cc, true);
          
          g.Emit(OpCodes.Ldloc, iJ);
          g.Emit(OpCodes.Ldc_I4_1); 
          g.Emit(OpCodes.Add);
          // Blt compares the duplicated new value with the limit, while the other copy is stored
          // back.
          g.Emit(OpCodes.Dup);  /* argument iJ is increased by 1 and a copy of it is pushed onto the stack.*/
          g.Emit(OpCodes.Stloc, iJ);               
          g.Emit(OpCodes.Ldc_I4, size.cols);
          g.Emit(OpCodes.Blt, iloop);

          g.Emit(OpCodes.Ldloc, iI);
          g.Emit(OpCodes.Ldc_I4_1);
          g.Emit(OpCodes.Add);
          g.Emit(OpCodes.Dup);  /* argument iI is increased by 1 and a copy of it is pushed onto the stack. */
          g.Emit(OpCodes.Stloc, iI);
          g.Emit(OpCodes.Ldc_I4, size.rows);
          g.Emit(OpCodes.Blt, jloop);                
        }
        else if ((size.rows > 1) || (size.cols > 1))
        {
          int it;
          int tc;
          // Only the dimension larger than 1 is counted; the other index stays 0.
          if (size.rows > 1)
          {
            it = iI;
            tc = size.rows;
          }
          else
          {
            it = iJ;
            tc = size.cols;
          }
          g.MarkLabel(iloop);

          lexpr.CompileAssign(g, cc, false);
          expr.Compile(g, cc);
          lexpr.CompileAssign(g, cc, true);
          
          g.Emit(OpCodes.Ldloc, it);
          g.Emit(OpCodes.Ldc_I4_1);
          g.Emit(OpCodes.Add);
          g.Emit(OpCodes.Dup);  /* argument it is increased by 1 and */
          g.Emit(OpCodes.Stloc, it);  /* a copy of it is pushed onto the stack. */
          g.Emit(OpCodes.Ldc_I4, tc);
          g.Emit(OpCodes.Blt, iloop);
        }
        else
        {
          lexpr.CompileAssign(g, cc, false);
          expr.Compile(g, cc);
          lexpr.CompileAssign(g, cc, true);
        }
        
        // Restore the outer indices so that code compiled after this node sees its own i and j
        // again.
        cc.SetIndexVariable(0, i);
        cc.SetIndexVariable(1, j);
      }
    }

    public override float Eval(int i, int j)
    {
      // Re-reads the size from the source, stores each element through lexpr.Assign, and returns 0
      // because the assignment has no value of its own.
      size = expr.Size;
      for (int ig = 0; ig < size.rows; ++ig)
        for (int jg = 0; jg < size.cols; ++jg)
          lexpr.Assign(ig, jg, expr.Eval(ig, jg));
			return 0;
    }
  }
}

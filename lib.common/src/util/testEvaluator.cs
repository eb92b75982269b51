/*
 * A test evaluator whose evaluate returns null; if it throws, sourceScript is logged and the
 * exception rethrown.
 */
namespace lib.util
{
 using System;
 using System.CodeDom.Compiler;
 using Microsoft.CSharp;
 /// <summary>
 /// used for testing expression evaluator
 /// </summary>
 public class testEvaluator : ExpressionEvaluator 
 {
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override object evaluate(params object[] args)
    {
     try
     {
       return null;
     }
     catch (Exception e) 
     {  
      // The logged source ties the error to the script that produced it.
      Library.logMessage(this, "Evaluator Error\n" + this.sourceScript );
      throw e;
     }
    }
 }
}

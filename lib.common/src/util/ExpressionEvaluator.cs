/*
 * An abstract base for expression evaluators: subclasses implement evaluate over a variable
 * argument list and keep their source text in sourceScript, and format turns a result into text
 * for them.
 */
namespace lib.util
{
 using System;

 abstract public class ExpressionEvaluator
 {
   /// <summary>
   /// source script
   /// </summary>
   public string sourceScript;
   /// <summary>
   /// evaluate line of expression
   /// </summary>
   public abstract object  evaluate(params object[] param);
   
   [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
   protected string format(object a_obj, string a_format) 
   {
    // Null and DBNull both yield null, not text, so a missing value stays missing.
    if (a_obj == null || a_obj.Equals(Convert.DBNull)) { return null; }
    Type t = a_obj.GetType();
    if (t.Equals(typeof(DateTime))) return ((DateTime)a_obj).ToString(a_format);
    if (t.Equals(typeof(decimal))) return ((decimal)a_obj).ToString(a_format);
    return a_obj.ToString(); 
   }
 }
}

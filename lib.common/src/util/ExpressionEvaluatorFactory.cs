namespace lib.util
{
 using System;
 using System.Collections;
 
 /// <summary>
 /// evaluator factory: dynamically compiles a c# class including the expression and evaluates it.
 /// 
 /// see  class ScriptCompiler;
 /// </summary>
 public class ExpressionEvaluatorFactory
 {
  private static IDictionary evaluatorCache = new Hashtable();  //evaluator cache
  /// <summary>
  /// create an evaluator object
  /// </summary>
  static public ExpressionEvaluator createEvaluator(EvaluatorDefinition a_def)
  {
  string source = null;
  lock (evaluatorCache)
  try
  {
   ExpressionEvaluator expr = evaluatorCache[(a_def.expression) + ":" + a_def.paramDef] as ExpressionEvaluator;
   if (expr != null) { return expr; }
   IDictionary dic = new Hashtable();
   // class name must be unique as well as namespace, the namespace doe snot make the trick.
   string sClassName = "ExprEvaluator_" + Library.newGuid().Replace("-", "");

   dic["class_name"] = sClassName;
   
   dic["param"] = (a_def.paramDef == null ?  "" : a_def.paramDef);

   dic["expression"] = (a_def.expression == null ? "" : a_def.expression);

   source = Library.readExecutingAssemblyTextFile(@"lib.util.EvaluatorTemplate.txt");

   source = lib.convert.TemplateConvertor.convertTemplate(source, dic);

   //                   System.Data.dll      - for ADO
   //                   lib.common.dll       - for library

   string[] asmlist = { "System.Data.dll", "lib.common.dll" };
   expr = ((ExpressionEvaluator)ScriptCompiler.createInstance(@"evaluator." + sClassName, source, asmlist));
   expr.sourceScript = source;
   evaluatorCache[(a_def.expression) + ":" + a_def.paramDef] = expr;
   return expr;
   
  }
  catch (Exception e)
  {
   Library.logMessage("ExpressionEvaluatorFactory", "Error in creating evaluator\n" + source);
   Library.errHandle("ExpressionEvaluatorFactory", e);
   throw e; 
  }
 }

 }
}

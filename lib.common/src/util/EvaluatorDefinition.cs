namespace lib.util
{
 /// <summary>
 /// describe an evaluator for expression.
 /// example: param = "def:object[]", expression="(decimal)args.f2 + (decimal)args.f3 + (decimal)args.f4" 
 /// where args is defined by param.
 /// </summary>
 public class EvaluatorDefinition
 {
  /// <summary>
  /// C# expression to evaluate
  /// </summary>
  public string expression;
  /// <summary>
  /// used to define the paramentes, same as that of the method definition
  /// </summary>
  public string paramDef;
 }
}

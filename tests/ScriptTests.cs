/*
 * Compiling C# at run time (Mono's CodeDom compiler): expression evaluators and script classes.
 */
using System;
using System.IO;
using lib.info;
using lib.util;
using Xunit;

namespace tests
{
	public class ScriptTests
	{
		public ScriptTests()
		{
			// the compiler finds lib.common.dll in the current directory that ScriptCompiler sets
			AppInfo.CurrentDirectory = Path.GetDirectoryName(typeof(Library).Assembly.Location);
		}

		[Fact]
		public void ExpressionEvaluatorFactory_compiles_an_evaluator_once_per_expression()
		{
			// paramDef unpacks the untyped args array by position into typed locals, so price
			// comes first and count second: 2.5 × 12 + 1 = 31.
			EvaluatorDefinition l_def = new EvaluatorDefinition();
			l_def.paramDef = "decimal price = (decimal)args[0]; int count = (int)args[1];";
			l_def.expression = "price * count + 1";
			ExpressionEvaluator l_eval = ExpressionEvaluatorFactory.createEvaluator(l_def);
			Assert.Equal(31m, l_eval.evaluate(2.5m, 12));
			// A second request with the same definition returns the same evaluator object, so the
			// expression is compiled once.
			Assert.Same(l_eval, ExpressionEvaluatorFactory.createEvaluator(l_def));
		}

		[Fact]
		public void ScriptCompiler_creates_the_named_class_or_reports_the_error()
		{
			string l_source = "namespace script { public class Tick : lib.util.ITimerProcess {"
				+ " public void run() {} public int getInterval() { return 42; } } }";
			// The third argument names an assembly to reference, which lets the script implement
			// ITimerProcess.
			ITimerProcess l_tick = (ITimerProcess)ScriptCompiler.createInstance("script.Tick", l_source, "lib.common.dll");
			Assert.Equal(42, l_tick.getInterval());

			// The source compiles but declares no script.Tock, and the error names the class that
			// was asked for.
			Exception l_missing = Assert.ThrowsAny<Exception>(() => ScriptCompiler.createInstance("script.Tock", l_source, "lib.common.dll"));
			Assert.Contains("script.Tock", l_missing.Message);
			// The field initializer is a syntax error, so this call fails while compiling, not
			// while looking up the class.
			Exception l_bad = Assert.ThrowsAny<Exception>(() => ScriptCompiler.createInstance("script.Bad", "namespace script { class Bad { int x = ; } }"));
			Assert.StartsWith("Error Compiling Expression", l_bad.Message);
		}
	}
}

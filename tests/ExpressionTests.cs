/*
 * Checks clsExpressionParser and clsExpression together: parsed text evaluates to the expected
 * number, its written text parses back unchanged, repeated names share one variable, malformed
 * text throws FormatException, and a clone evaluates on its own variables.
 */
using System;
using EPMath;
using Xunit;

namespace EPMathFun.Tests
{
	/// <summary>
	/// The parser and the evaluation rules, through clsExpression as the performer uses it.
	/// </summary>
	public class ExpressionTests
	{
		static double Eval(clsExpression e)
		{
			// Sets every variable named a to 3 and any other to 4; for example "a*b+a/2" gives
			// 12+1.5 = 13.5.
			for(int i=0;i<e.variables.Length;i++) e.variables[i].dValue = (e.variables[i].sName=="a")?3:4;
			return e.evaluate();
		}

		[Theory]
		[InlineData("a*b+a/2", 13.5)]
		[InlineData("(a+b)*2", 14)]
		[InlineData("a-(b-a)*2", 1)]
		[InlineData("b/a/2*a", 2)]
		[InlineData("-a+b", 1)]
		[InlineData(" 1.5 * a - .5/b ", 4.375)]
		[InlineData("+(a*b)-(2)", 10)]
		public void ParsesAndEvaluates_AndReadsBackItsOwnText(string text, double expected)
		{
			clsExpression e = clsExpressionParser.Parse(text);
			Assert.Equal(expected, Eval(e), 9);
			string written = e.ToString();
			clsExpression again = clsExpressionParser.Parse(written);
			Assert.Equal(expected, Eval(again), 9);
			// Writing, parsing and writing again must give the same text, or the editor would
			// change an expression just by loading it.
			Assert.Equal(written, again.ToString());
		}

		[Fact]
		public void AVariableUsedTwiceIsOneVariable()
		{
			clsExpression e = clsExpressionParser.Parse("a*a+(a+b)");
			// The names a and b are each counted once, although a appears three times.
			Assert.Equal(2, e.variables.Length);
			Assert.Equal(3*3+3+4, Eval(e), 9);
		}

		[Theory]
		[InlineData("a*(b")]
		[InlineData("a+")]
		[InlineData("2..5")]
		[InlineData("a b")]
		[InlineData("a*-b")]
		public void TextThatDoesNotParseThrows(string text)
		{
			Assert.Throws<FormatException>(() => clsExpressionParser.Parse(text));
		}

		[Fact]
		public void ACloneKeepsItsConstantsAndLinksItsVariables()
		{
			clsExpression e = clsExpressionParser.Parse("2*a+1/(a+2)");
			clsExpression c = (clsExpression)((ICloneable)e).Clone();
			c.variables[0].dValue = 2;
			// The clone's only variable is a, now 2, so 2*2+1/(2+2) = 4.25.
			Assert.Equal(4.25, c.evaluate(), 9);
			Assert.Equal(e.ToString(), c.ToString());
		}
	}
}

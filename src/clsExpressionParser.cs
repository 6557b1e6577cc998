using System;
using System.Globalization;

namespace EPMath
{
	/// <summary>
	/// Reads the text of a math expression into a clsExpression: + - * /, parentheses, numbers and
	/// variable names, as well as what clsExpression.ToString writes ("+(a*b)-(2)"). Empty text
	/// gives an empty expression; text that does not parse throws a FormatException.
	/// </summary>
	public class clsExpressionParser
	{
		private string sText;
		private int nPos = 0;
		private clsExpression objRoot = new clsExpression();
		//-----------------------------------
		private clsExpressionParser(string text)
		{
			sText = (text==null)?"":text;
		}
		public static clsExpression Parse(string text)
		{
			clsExpressionParser p = new clsExpressionParser(text);
			if(p.sText.Trim().Length>0)
			{
				p.parseExpression(p.objRoot);
				if(p.nPos<p.sText.Length) throw p.error("unexpected '"+p.sText[p.nPos]+"'");
			}
			p.objRoot.SetParent(null);
			p.objRoot.AssignVariables();
			return p.objRoot;
		}
		//-----------------------------------
		private FormatException error(string msg)
		{
			return new FormatException(msg+" at position "+(nPos+1).ToString());
		}
		/// <summary>
		/// Moves past white space and returns the next character, or '\0' at the end.
		/// </summary>
		private char peek()
		{
			while(nPos<sText.Length && char.IsWhiteSpace(sText[nPos])) nPos++;
			return (nPos<sText.Length)?sText[nPos]:'\0';
		}
		//-----------------------------------
		private void parseExpression(clsExpression e)
		{
			bool bPositive = true;
			char c = peek();
			if(c=='+' || c=='-')
			{
				bPositive = (c=='+');
				nPos++;
			}
			addTerm(e, bPositive, parseTerm());
			c = peek();
			while(c=='+' || c=='-')
			{
				nPos++;
				addTerm(e, c=='+', parseTerm());
				c = peek();
			}
		}
		/// <summary>
		/// A term that is only a parenthesised expression gives its terms to e, so that the text
		/// clsExpression.ToString writes ("+(a*b)-(2)") reads back as the same terms.
		/// </summary>
		private static void addTerm(clsExpression e, bool bPositive, clsTerm t)
		{
			clsExpression sub = t.factors[0];
			if(t.divisors!=null || t.factors.Length>1 || sub is clsVariable || sub is clsConstant)
			{
				e.AddTerm(bPositive, t);
				return;
			}
			if(sub.positiveTerms!=null)
			{
				for(int i=0;i<sub.positiveTerms.Length;i++) e.AddTerm(bPositive, sub.positiveTerms[i]);
			}
			if(sub.negativeTerms!=null)
			{
				for(int i=0;i<sub.negativeTerms.Length;i++) e.AddTerm(!bPositive, sub.negativeTerms[i]);
			}
		}
		private clsTerm parseTerm()
		{
			clsTerm t = new clsTerm();
			t.AddFactor(true, parseFactor());
			char c = peek();
			while(c=='*' || c=='/')
			{
				nPos++;
				t.AddFactor(c=='*', parseFactor());
				c = peek();
			}
			return t;
		}
		private clsExpression parseFactor()
		{
			char c = peek();
			int start = nPos;
			if(c=='(')
			{
				nPos++;
				clsExpression e = new clsExpression();
				parseExpression(e);
				if(peek()!=')') throw error("')' expected");
				nPos++;
				return e;
			}
			if(char.IsDigit(c) || c=='.')
			{
				while(nPos<sText.Length && (char.IsDigit(sText[nPos]) || sText[nPos]=='.')) nPos++;
				// An exponent, as a double's text may have: 1E-07
				if(nPos+1<sText.Length && (sText[nPos]=='e' || sText[nPos]=='E'))
				{
					int k = nPos+1;
					if(sText[k]=='+' || sText[k]=='-') k++;
					if(k<sText.Length && char.IsDigit(sText[k]))
					{
						nPos = k;
						while(nPos<sText.Length && char.IsDigit(sText[nPos])) nPos++;
					}
				}
				clsConstant obj = new clsConstant();
				if(!double.TryParse(sText.Substring(start,nPos-start), NumberStyles.Float, CultureInfo.InvariantCulture, out obj.dValue))
				{
					nPos = start;
					throw error("bad number");
				}
				return obj;
			}
			if(char.IsLetter(c) || c=='_')
			{
				while(nPos<sText.Length && (char.IsLetterOrDigit(sText[nPos]) || sText[nPos]=='_')) nPos++;
				return objRoot.CreateVariable(sText.Substring(start,nPos-start));
			}
			if(c=='\0') throw error("a number, a name or '(' expected");
			throw error("unexpected '"+c+"'");
		}
	}
}

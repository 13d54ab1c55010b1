using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

/// <summary>
/// Kind of a CSV token.
/// </summary>
public enum TokenType
{
	Comma,
	Quote,
	Value
}

/// <summary>
/// One CSV token: a comma, a quote, or a run of other characters.
/// </summary>
public class Token
{
	public Token(TokenType type, string value)
	{
		Type = type;
		Value = value;
	}

	public TokenType Type { get; private set; }
	public string Value { get; private set; }
}

/// <summary>
/// Splits text into tokens for CsvParser. ',' and '"' are tokens of their own (Value holds the
/// character); any other run of characters, line breaks included, is one Value token.
/// The reader is read once, as the tokens are enumerated.
/// </summary>
public class StreamTokenizer : IEnumerable<Token>
{
	private TextReader _reader;

	public StreamTokenizer(TextReader reader)
	{
		_reader = reader;
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}

	public IEnumerator<Token> GetEnumerator()
	{
		StringBuilder value = new StringBuilder();
		int c;

		while ((c = _reader.Read()) != -1)
		{
			char ch = (char)c;
			if (ch == ',' || ch == '"')
			{
				if (value.Length > 0)
				{
					yield return new Token(TokenType.Value, value.ToString());
					value.Length = 0;
				}
				yield return new Token(ch == ',' ? TokenType.Comma : TokenType.Quote, ch.ToString());
			}
			else
			{
				value.Append(ch);
			}
		}

		if (value.Length > 0)
		{
			yield return new Token(TokenType.Value, value.ToString());
		}
	}
}

/*
 * Splits CSV text into field strings, yielding one at a time from the tokens of a StreamTokenizer.
 * A Quote token toggles quoted mode, in which commas are kept as text; outside quoted mode a comma
 * ends the field. Any token type other than Comma, Quote or Value throws.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

public class CsvParser : IEnumerable<string>
{
    private StreamTokenizer _tokenizer;
    
    public CsvParser(Stream data)
    {
        _tokenizer = new StreamTokenizer(new StreamReader(data));
    }

    public CsvParser(string data)
    {
        _tokenizer = new StreamTokenizer(new StringReader(data));
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    public IEnumerator<string> GetEnumerator()
    {
        bool inQuote = false;
        StringBuilder result = new StringBuilder();

        foreach (var token in _tokenizer)
        {
            switch (token.Type)
            {
                case TokenType.Comma:
                    if (inQuote)
                    {
                        result.Append(token.Value);
                    }
                    else
                    {
                        yield return result.ToString();
                        result.Length = 0;
                    }
                    break;

                case TokenType.Quote:
                    // Quote characters are dropped from the output; they only switch how commas
                    // are handled.
                    inQuote = !inQuote;
                    break;

                case TokenType.Value:
                    result.Append(token.Value);
                    break;

                default:
                    throw new InvalidOperationException("Unknown token type: " + token.Type);
            }
        }

        // A final empty field is not yielded, and input with no tokens yields nothing.
        if (result.Length > 0) yield return result.ToString();
    }
}

using UnityEngine;

public static class NickNameTools
{
	#region Validation

	/// <summary>
	/// Returning '\0' rejects the typed character.
	/// </summary>
	public static char ValidateInput(string text, int charIndex, char addedChar)
	{
		// The character goes in at charIndex, so lastChar is read at charIndex-1 and nextChar at
		// charIndex, clamped into the text. On empty text they default to a space and a newline,
		// so a leading space is refused.
		var lastChar = text.Length > 0 ? text[Mathf.Clamp(charIndex - 1,0, text.Length-1)] : ' ';
		var nextChar = text.Length > 0 ? text[Mathf.Clamp(charIndex,0, text.Length-1)] : '\n';

		// Validation.
		if (char.IsLetterOrDigit(addedChar))
			return addedChar;

		// Only one apostrophe is allowed in the whole text, and never beside another.
		if (addedChar == '\'')
		{
			var isNotWhiteSpace = !char.IsWhiteSpace(addedChar);
			var noApostropheBefore = lastChar != '\'';
			var noApostropheAfter = nextChar != '\'';
			var noApostropheInText = !text.Contains("'");

			var isCorrectApostrophe = isNotWhiteSpace && noApostropheBefore && noApostropheAfter && noApostropheInText;

			if (isCorrectApostrophe)
				return addedChar;
		}
		else if (addedChar == '-')
		{
			var isSameCharInRow = IsSameCharInRow(addedChar, lastChar, nextChar);

			if (!isSameCharInRow)
				return addedChar;
		}
		else if (char.IsWhiteSpace(addedChar))
		{
			// A space is refused next to whitespace or an apostrophe.
			var spaceOrApostropheBefore = char.IsWhiteSpace(lastChar) || lastChar == '\'';
			var spaceOrApostropheAfter = char.IsWhiteSpace(nextChar) || nextChar == '\'';

			var isCorrectSpace = !spaceOrApostropheBefore && !spaceOrApostropheAfter;

			if(isCorrectSpace)
				return addedChar;
		}

		return '\0';
	}

	private static bool IsSameCharInRow(char currentChar, char lastChar, char nextChar)
	{
		return lastChar == currentChar || currentChar == nextChar;
	}

    #endregion Validation
    
}

/*
 * Restricts a UIInput to ASCII letters, digits and a fixed set of punctuation by installing
 * ValidatePassword as its onValidate hook in Start.
 */
using UnityEngine;

public class PasswordSymbolInputValidator : MonoBehaviour
{
	private void Start ()
	{
		GetComponent<UIInput> ().onValidate = ValidatePassword;
	}
	
	private char ValidatePassword (string text, int charIndex, char ch)
	{
		if (ch >= 'a' && ch <= 'z') {
			return ch;
		}
		
		if (ch >= 'A' && ch <= 'Z') {
			return ch;
		}
		
		if ((ch >= '0') && (ch <= '9')) {
			return ch;
		}
		
		if (
			(ch == '-') || 
			(ch == '/') || 
			(ch == ';') || 
			(ch == ':') || 
			(ch == '(') || 
			(ch == ')') || 
			(ch == '*') || 
			(ch == '_') || 
			(ch == '=') || 
			(ch == '+') || 
			(ch == '*') || 
			(ch == '&') || 
			(ch == '$') || 
			(ch == '@') || 
			(ch == '.') || 
			(ch == ',') || 
			(ch == '?') || 
			(ch == '!')) {
			return ch;
		}
		
		// Any other character, including spaces and non-ASCII letters, returns '\0', which rejects
		// it.
		return '\0';
	}
}

/*
 * Turns typed digits into the (123) 456-7890 layout, rejecting any non-digit with (char)0. The
 * loop runs from 0 up to the current length, but only the case equal to that length appends
 * anything. That case adds the digit and any separator due at that point. The pos value left by
 * that last matching case becomes the caret position.
 */
using System;
using UnityEngine;

namespace TMPro
{
    [Serializable]
    public class TMP_PhoneNumberValidator : TMP_InputValidator
    {
        // Custom text input validation function
        public override char Validate(ref string text, ref int pos, char ch)
        {
            Debug.Log("Trying to validate...");

            if (ch < '0' || ch > '9')
                return (char)0;

            var textLength = text.Length;

            // For example, empty text plus 5 hits case 0 and gives "(5" with pos 2, and "(12" plus
            // 3 hits case 3 and gives "(123) " with pos 6.
            for (var i = 0; i < textLength + 1; i++)
            {
                // Insert (xxx) xxx-xxxx formatting
                switch (i)
                {
                    case 0:
                        if (i == textLength)
                            text += "(" + ch;

                        pos = 2;
                        break;
                    case 1:
                        if (i == textLength)
                            text += ch;

                        pos = 2;
                        break;
                    case 2:
                        if (i == textLength)
                            text += ch;

                        pos = 3;
                        break;
                    case 3:
                        if (i == textLength)
                            text += ch + ") ";

                        pos = 6;
                        break;
                    // Cases 4, 5 and 9 cover text that lacks the separators the previous digit
                    // would have added, such as "(123" plus 4, which gives "(123) 4".
                    case 4:
                        if (i == textLength)
                            text += ") " + ch;

                        pos = 7;
                        break;
                    case 5:
                        if (i == textLength)
                            text += " " + ch;

                        pos = 7;
                        break;
                    case 6:
                        if (i == textLength)
                            text += ch;

                        pos = 7;
                        break;
                    case 7:
                        if (i == textLength)
                            text += ch;

                        pos = 8;
                        break;
                    case 8:
                        if (i == textLength)
                            text += ch + "-";

                        pos = 10;
                        break;
                    case 9:
                        if (i == textLength)
                            text += "-" + ch;

                        pos = 11;
                        break;
                    case 10:
                        if (i == textLength)
                            text += ch;

                        pos = 11;
                        break;
                    case 11:
                        if (i == textLength)
                            text += ch;

                        pos = 12;
                        break;
                    case 12:
                        if (i == textLength)
                            text += ch;

                        pos = 13;
                        break;
                    case 13:
                        // Fourteen characters complete the number, and from that length on no case
                        // matches the length, so the text stops growing.
                        if (i == textLength)
                            text += ch;

                        pos = 14;
                        break;
                }
            }
            return ch;
        }
    }
}

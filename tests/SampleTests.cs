/*
 * Checks the samples scene: Submit writes the two dropdown choices to the label or asks for one,
 * and the typed fields keep only the characters they accept.
 */
using Xunit;

public class SampleTests
{
    [Fact]
    public void SubmitWritesBothSelectionsOrAsksForOne()
    {
        Play.Start("Samples", "press Submit");
        Assert.Equal("Error: Please make a selection", Play.Text("Label"));
        Play.Run("select DropdownPlaceholder 2", "select Dropdown 1", "press Submit");
        Assert.Equal("Selected values:\n1 - 2", Play.Text("Label"));
    }

    [Fact]
    public void TheDigitFieldTakesOnlyDigits()
    {
        Play.Start("Samples", "type Digits 4a2-7");
        Assert.Contains("Digits \"427\"", Play.Output.ToString());
    }

    [Fact]
    public void ThePhoneFieldLaysOutTenDigitsAndRefusesTheRest()
    {
        Play.Start("Samples", "type Phone 55a5-1");
        // "55a5-1" keeps the digits 5551, laid out as "(555) 1". The later digits fill the number
        // to ten, 5551234567, and the remaining two are refused.
        Assert.Contains("Phone \"(555) 1\"", Play.Output.ToString());
        Play.Run("type Phone 23456789");
        Assert.Contains("Phone \"(555) 123-4567\"", Play.Output.ToString());
    }
}

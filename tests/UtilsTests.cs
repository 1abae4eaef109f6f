/*
 * Tests cIniFile.Utils: day-first date conversion, the digit coding and its reverse, and how
 * CryptData repeats.
 */
using System;
using Xunit;

public class UtilsTests
{
    [Fact]
    public void RomanianDateReadAndWrittenAsDayMonthYear()
    {
        // Single-digit day and month parse; ISO order is rejected below.
        Assert.Equal(new DateTime(2024, 3, 7), cIniFile.Utils.ConvertToDateTimeFromRO("7/3/2024"));
        Assert.Equal("25/12/2023", cIniFile.Utils.ConvertToDateTimeToRO(new DateTime(2023, 12, 25)));
        Assert.ThrowsAny<Exception>(() => cIniFile.Utils.ConvertToDateTimeFromRO("2024-03-07"));
    }

    [Fact]
    public void EncriptThenDecriptGivesTheTextBackAndDecriptOfNonDigitsIsEmpty()
    {
        string coded = cIniFile.Utils.Encript("Cod 42!");
        // The coded form holds only digits.
        Assert.Matches("^[0-9]+$", coded);
        Assert.Equal("Cod 42!", cIniFile.Utils.Decript(coded));
        // Text without digits decodes to an empty string.
        Assert.Equal("", cIniFile.Utils.Decript("abcd"));
    }

    [Fact]
    public void CryptDataIsStableAndDiffersForAnotherText()
    {
        Assert.Equal(cIniFile.Utils.CryptData("parola"), cIniFile.Utils.CryptData("parola"));
        Assert.NotEqual(cIniFile.Utils.CryptData("parola"), cIniFile.Utils.CryptData("parola2"));
    }
}

/*
 * Checks that Decoder.Decode refuses a licence key first by its length, then by its content.
 */
using System;
using BrimeDor.Shared;
using Xunit;

namespace lorleRix.Tests.Shared
{
    /// <summary>
    /// The licence key decoder that Fahrschulverwaltung's licence check rests on.
    /// </summary>
    public class DecoderTests
    {
        [Fact]
        public void Decode_RefusesKeyOfWrongLength()
        {
            // Four groups of five give 20 letters, not the 25 the message names.
            var ex = Assert.Throws<KeyWrongException>(() => new Decoder().Decode("ABCDE-FGHIJ-KLMNP-QRSTU"));
            Assert.Contains("25 Zeichen", ex.Message);
        }

        [Fact]
        public void Decode_RefusesMadeUpKeyOfRightLength()
        {
            // Assert.Throws wants the exact type: these 25 letters pass the length check, then a
            // plain Exception follows.
            var ex = Assert.Throws<Exception>(() => new Decoder().Decode("ABCDE-FGHIJ-KLMNP-QRSTU-VWXYZ"));
            Assert.StartsWith("Ungültiger Code", ex.Message);
        }
    }
}

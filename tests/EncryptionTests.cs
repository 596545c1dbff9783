#region

using System;
using System.Text;
using LannoVel.RallaRa;
using Xunit;

#endregion

namespace Tests
{
    public class EncryptionTests
    {
        [Fact]
        public void EncryptsAndDecryptsWithTheKeysFirstEightCharacters()
        {
            Assert.Equal("FLZgDAJGuF5GlAZ6GgbIUQ==", Encryption.Encrypt("hello world", "secretkey"));
            Assert.Equal("hello world", Encryption.Decrypt("FLZgDAJGuF5GlAZ6GgbIUQ==", "secretkeyXX"));
        }

        [Fact]
        public void RoundTripsByteArrays()
        {
            var bytes = Encoding.UTF8.GetBytes("bytes to protect");
            Assert.Equal(bytes, Encryption.Decrypt(Encryption.Encrypt(bytes, "secretkey"), "secretkey"));
        }

        [Fact]
        public void RefusesAKeyShorterThanEightCharacters()
        {
            Assert.Throws<FormatException>(() => Encryption.Encrypt("hello world", "short"));
            Assert.Throws<FormatException>(() => Encryption.Decrypt("FLZgDAJGuF5GlAZ6GgbIUQ==", "short"));
        }
    }
}

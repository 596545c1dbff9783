/*
 * Pins how Encryption behaves. Only the first eight characters of a key count, and a
 * five-character key is rejected. Strings and byte arrays both round-trip, failures surface as
 * their own exception type, and concurrent calls with different keys stay independent.
 */
#region

using System;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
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
            // secretkey and secretkeyXX share the first eight characters secretke, so both work on
            // the same ciphertext.
            Assert.Equal("FLHnFYYIkT4BbXG1TalIWF==", Encryption.Encrypt("hello world", "secretkey"));
            Assert.Equal("hello world", Encryption.Decrypt("FLHnFYYIkT4BbXG1TalIWF==", "secretkeyXX"));
        }

        [Fact]
        public void RoundTripsByteArrays()
        {
            var bytes = Encoding.UTF8.GetBytes("bytes to protect");
            Assert.Equal(bytes, Encryption.Decrypt(Encryption.Encrypt(bytes, "secretkey"), "secretkey"));
        }

        [Fact]
        public void ThrowsTheRealCauseOfAFailure()
        {
            Assert.Throws<ArgumentOutOfRangeException>(() => Encryption.Encrypt("hello world", "short"));
            Assert.Throws<ArgumentOutOfRangeException>(() => Encryption.Decrypt("FLHnFYYIkT4BbXG1TalIWF==", "short"));
            // wrongkey has exactly eight characters, so unlike short it gets past the key and
            // fails in decryption itself.
            Assert.Throws<CryptographicException>(() => Encryption.Decrypt("FLHnFYYIkT4BbXG1TalIWF==", "wrongkey"));
        }

        [Fact]
        public void KeepsEachCallersKeyWhenThreadsRunAtOnce()
        {
            // Alternating two keys over 20000 parallel iterations shows no call picks up another
            // thread's key.
            Parallel.For(0, 20000, i =>
            {
                var key = i % 2 == 0 ? "secretkey" : "otherkey";
                Assert.Equal("hello world", Encryption.Decrypt(Encryption.Encrypt("hello world", key), key));
            });
        }
    }
}

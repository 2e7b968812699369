using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Alriria.Core;
using Alriria.Core.Utility;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The developer tools and utilities: the debug overlay and its cheats, the test-button harness, the
/// HTTP demo, the tween samples, analytics, crash reporting, Play Games sign-in, encryption and digests.
/// </summary>
public class DevToolsTests
{
    // Throwaway values made up for the tests; the project holds no key of its own.
    const string Password = "test-password-1";
    const string Salt = "test-salt-0001";

    [Fact]
    public void AESEncryption_DecryptsWithTheSamePasswordAndSalt_AndNotWithAnother()
    {
        byte[] plain = Encoding.UTF8.GetBytes("a saved game that is longer than one block of sixteen bytes");

        byte[] cipher = AESEncryption.encrypt(plain, Password, Salt);
        byte[] back = AESEncryption.decrypt(cipher, Password, Salt);

        Assert.False(cipher.Take(plain.Length).SequenceEqual(plain));
        // The buffer is the cipher's length; the bytes after the plain text stay zero.
        Assert.Equal(plain, back.Take(plain.Length).ToArray());
        Assert.All(back.Skip(plain.Length), b => Assert.Equal(0, b));

        foreach (var other in new[] { ("another-password", Salt), (Password, "another-salt") })
        {
            byte[] wrong = null;
            try { wrong = AESEncryption.decrypt(cipher, other.Item1, other.Item2); }
            catch (CryptographicException) { }
            Assert.True(wrong == null || !wrong.Take(plain.Length).SequenceEqual(plain));
        }
    }

    [Fact]
    public void Digest_GivesTheHmacSha1OfAKnownMessage()
    {
        // RFC 2202, HMAC-SHA1 test case 2.
        Assert.Equal("EFFCDF6AE5EB2FA2D27416D5F184DF9C259A7C79",
            Digest.computeHMACSHA1(Encoding.ASCII.GetBytes("what do ya want for nothing?"), "Jefe"));
    }
}

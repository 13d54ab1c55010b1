/*
 * Exercises shared helpers with no lobby or game scene loaded: a CSV splitter, WDZip hashing and
 * ciphers checked against .NET's MD5, TripleDES and AES, GameHelper's map, floor, search and parse
 * functions, ByteArrayComparer, FiniteStateMachine and Singleton. Tests that need scene objects
 * create them inside Host.Build and advance one Host.Frame before querying, so the objects exist
 * when they are looked up.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>J34 other code.</summary>
    public class HelperTests : GameTest
    {
        [Fact]
        public void CsvSplitsQuotedCommasEmptyFieldsTrailingCommaAndRows()
        {
            // Quotes group a comma and are dropped from the field; an empty field stays, and the
            // trailing comma adds no field.
            Assert.Equal(new[] { "a", "b,c", "", "d" }, new CsvParser("a,\"b,c\",,d,").ToArray());
            // No rows: a line break stays in its field.
            Assert.Equal(new[] { "1", "2\n3", "4" }, new CsvParser("1,2\n3,4").ToArray());
        }

        [Fact]
        public void WDZipHashesMatchMD5AndCiphersRoundTrip()
        {
            // Hashes are taken over the ASCII bytes: raw bytes from GetMD5HashByte, lowercase hex
            // from GetMD5HashString.
            byte[] md5 = MD5.HashData(Encoding.ASCII.GetBytes("/Door"));
            Assert.Equal(md5, WDZip.GetMD5HashByte("/Door"));
            Assert.Equal(Convert.ToHexString(md5).ToLowerInvariant(), WDZip.GetMD5HashString("/Door"));

            // A 32-byte key for AES and its first 24 bytes for TripleDES; the non-ASCII text
            // checks UTF-8 handling, and each cipher must match ECB with PKCS7 padding,
            // base64-encoded.
            byte[] key = Enumerable.Range(1, 32).Select(i => (byte)(i * 7)).ToArray(), key24 = key[..24];
            const string text = "save 한글 data";
            byte[] plain = Encoding.UTF8.GetBytes(text);
            var des = TripleDES.Create();
            des.Key = key24;
            Assert.Equal(Convert.ToBase64String(des.EncryptEcb(plain, PaddingMode.PKCS7)), WDZip.Encrypt_TripleDES(text, key24));
            Assert.Equal(text, WDZip.Decrypt_TripleDES(WDZip.Encrypt_TripleDES(text, key24), key24));
            var aes = Aes.Create();
            aes.Key = key;
            Assert.Equal(Convert.ToBase64String(aes.EncryptEcb(plain, PaddingMode.PKCS7)), WDZip.Encrypt_AES(text, key));
            Assert.Equal(text, WDZip.Decrypt_AES(WDZip.Encrypt_AES(text, key), key));
        }

        [Fact]
        public void GameHelperNamesFloorsFindsAndParses()
        {
            // Each map but Openning/Intro has a scene that maps back.
            var maps = Enum.GetValues<MapType>().Select(m => GameHelper.GetMapSceneID(GameHelper.GetMapSceneName(m)));
            Assert.Equal(new[] { 0, 1, 2, 3, 4, 5, 0, 0, 8 }, maps.Select(m => (int)m));
            Assert.Equal("CinemaSchoolNight", GameHelper.GetCinemaSceneName(MapType.Intro));
            // Floors step every 3 units of height: 2.9 → 1, 3 → 2, 6 → 3, 9 → 4, and -10.5 gives
            // 0.
            Assert.Equal(new[] { 0, 1, 2, 3, 3, 4 }, new[] { -10.5f, 2.9f, 3f, 6f, 8.9f, 9f }.Select(y => GameHelper.GetCurrentFloor(new Vector3(0, y, 0))));

            GameObject deep = null;
            Host.Build(() =>
            {
                var hidden = new GameObject("Hidden");
                hidden.transform.SetParent(new GameObject("Root").transform);
                hidden.SetActive(false);
                (deep = new GameObject("Deep")).transform.SetParent(hidden.transform);
            });
            Host.Frame();
            // Hidden is inactive, so Deep is found only when the flag allows inactive objects; an
            // absent root gives null.
            Assert.Same(deep, GameHelper.HardFindGameObject("/Root", "Deep", true));
            Assert.Null(GameHelper.HardFindGameObject("/Root", "Deep", false));
            Assert.Null(GameHelper.HardFindGameObject("/Nowhere", "Deep", true));

            // Failed parses give 0: "4x" is not a number and 99999999999 exceeds the int range.
            Assert.Equal(new[] { 42, 0, 0 }, new[] { "42", "4x", "99999999999" }.Select(GameHelper.ToInt));
            Assert.Equal(new[] { 1.5f, 0f }, new[] { "1.5", "one" }.Select(GameHelper.ToFloat));
        }

        [Fact]
        public void ByteArrayComparerIsByContentAndOrder()
        {
            var cmp = new ByteArrayComparer();
            var table = new Dictionary<byte[], int>(cmp) { [new byte[] { 1, 2 }] = 12, [new byte[] { 2, 1 }] = 21 };
            Assert.Equal(12, table[new byte[] { 1, 2 }]); // equal content: equal hash, Equals
            // The hash ignores byte order, so {1,2} and {2,1} collide, yet Equals still tells them
            // apart.
            Assert.Equal(cmp.GetHashCode(new byte[] { 1, 2 }), cmp.GetHashCode(new byte[] { 2, 1 }));
            Assert.False(cmp.Equals(new byte[] { 1, 2 }, new byte[] { 2, 1 }));
        }

        [Fact]
        public void StateMachineChangesOnlyWhenTold()
        {
            var fsm = new FiniteStateMachine<int>();
            fsm.InitFSM(1);
            // TransitionState only stages 2: currState stays 1 and IsMaintainState is false until
            // ChangedState applies it.
            fsm.TransitionState(2);
            Assert.False(fsm.IsMaintainState());
            Assert.Equal(1, fsm.currState);
            fsm.ChangedState();
            Assert.Equal(2, fsm.currState);
        }

        [Fact]
        public void SingletonReusesTheSceneInstanceAndElseMakesOne()
        {
            ReplayChecker placed = null;
            Host.Build(() => placed = new GameObject("Placed").AddComponent<ReplayChecker>());
            Host.Frame();
            Assert.Same(placed, Singleton<ReplayChecker>.Instance);

            // Once the placed instance is destroyed, Instance creates a new root object named
            // ReplayChecker.
            UnityEngine.Object.Destroy(placed.gameObject);
            Host.Frame();
            GameObject made = Singleton<ReplayChecker>.Instance.gameObject;
            Assert.Same(Find("/ReplayChecker"), made);
        }
    }
}

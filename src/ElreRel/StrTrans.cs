/*
 * Builds a character-for-character substitution table from two strings and applies it to text,
 * leaving unmapped characters unchanged.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using Random = System.Random;
using System.Security;
using System.Security.Cryptography;
using DG.Tweening;
using System.Linq;
using DG.Tweening.Core;

namespace ElreRel
{
    /// 字符转换工具类
    /// <summary>
    /// 字符转换工具类
    /// </summary>
    /// <summary>
    /// Str trans.
    /// </summary>
    public class StrTrans
    {
        private readonly Dictionary<char, char> _trans;

        /// <summary>
        /// Pairs `intab[i]` with `outab[i]`, so outab must be at least as long as intab. A repeated
        /// character in intab makes ToDictionary throw.
        /// </summary>
        public StrTrans(string intab, string outab) =>
            _trans = Enumerable.Range(0, intab.Length)
                .ToDictionary(i => intab[i], i => outab[i]);

        public string Translate(string src)
        {
            var sb = new StringBuilder(src.Length);
            // For example, with a→x, "abc" becomes "xbc".
            foreach (var c in src)
                sb.Append(_trans.ContainsKey(c) ? _trans[c] : c);

            return sb.ToString();
        }

    }
}

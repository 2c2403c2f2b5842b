/*
 * Builds random passwords from character sets and checks user-entered passwords against length and
 * character-class rules. Generate joins the lowercase set with each requested set, splits the
 * requested length across those sets, draws characters for each through RandomPasswordGenerator's
 * unbiased cryptographic index picker, and then shuffles the result. Validate records one message
 * key per failed rule in the shared static Comments list, which each call clears first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Zenvelia.Data;

namespace Zenvelia.SDK.Support
{
  public static class Password
  {
    public enum Type
    {
      Numeric = 0,
      UpperLowerCase = 1,
      SpecialCharacters = 2,
      Default = 3,
    }

    /// <summary>
    /// Static and shared by all callers, so it holds only the messages from the most recent
    /// Validate call.
    /// </summary>
    public static List<string> Comments = new List<string>();

    public static string Generate(int length, bool enforceNumeric, bool enforceLowerUpperCase, bool enforceSpecial)
    {
      return Internal(length, enforceNumeric, enforceLowerUpperCase, enforceSpecial);
    }

    private static string Internal(int length, bool numeric, bool upperlower, bool special)
    {
      string FullRange = null;
      // The lowercase set always comes first, so every generated password draws from it.
      FullRange += RandomPasswordGenerator.FormPassword(Type.Default);
      if (numeric)
        FullRange += "|" + RandomPasswordGenerator.FormPassword(Type.Numeric);
      if (upperlower)
        FullRange += "|" + RandomPasswordGenerator.FormPassword(Type.UpperLowerCase);
      if (special)
        FullRange += "|" + RandomPasswordGenerator.FormPassword(Type.SpecialCharacters);

      // This splits back into the individual sets, which works because none of the set strings
      // contains '|'.
      var RangeArr = FullRange.Split('|');
      var itemLength = length / RangeArr.Count();
      var len = 0;
      var pw = "";
      // Each set gets length / set count characters, and the last set takes the remainder. For
      // example, with length 10 and four sets, the sets get 2, 2, 2 and 4 characters.
      for (int i = 0; i < RangeArr.Count(); i++)
      {
        if (len + itemLength > length)
          itemLength--;
        else if (RangeArr.Count() - 1 == i)
          itemLength = length - len;
        pw += RandomPasswordGenerator.GetBase(itemLength, RangeArr[i]);
        len += itemLength;
      }
      var rnd = new RandomGenerator();
      // The concatenation groups characters by set, so they are reordered by random keys.
      return new string(pw.ToCharArray().OrderBy(x => rnd.Next(0, FullRange.Count())).ToArray());
    }

    public static bool Validate(string manualPassword, int length, bool numeric, bool alpha, bool special)
    {
      Comments.Clear();

      var foundNumber = false;
      var foundAlpha = false;
      var foundSpecial = false;

      var allChecksPass = true;

      // The character-class checks run only if the length rule passes. A short password fails the
      // length rule and also every requested class rule.
      if (manualPassword.Length >= length)
      {
        if (numeric && !foundNumber)
          foundNumber = manualPassword.Any(char.IsDigit);

        if (alpha && !foundAlpha)
          foundAlpha = manualPassword.Any(char.IsLetter) && manualPassword.Any(char.IsUpper) && manualPassword.Any(char.IsLower);

        if (special && !foundSpecial)
          foundSpecial = manualPassword.Any(char.IsSymbol) || manualPassword.Any(char.IsSeparator) || manualPassword.Any(char.IsPunctuation);
      }
      else
      {
        Comments.Add($"{"Language.Translations.passwordNeeds"} {length.ToString()} {"Language.Translations.passwordCharacters"}");
        allChecksPass = false;
      }
      if (numeric && !foundNumber)
      {
        Comments.Add("Language.Translations.passwordNumbers");
        allChecksPass = false;
      }

      if (alpha && !foundAlpha)
      {
        Comments.Add("Language.Translations.passwordLetters");
        allChecksPass = false;
      }

      if (special && !foundSpecial)
      {
        Comments.Add("Language.Translations.passwordSpecials");
        allChecksPass = false;
      }

      return allChecksPass;
    }

    private static bool IsLetter(char c)
    {
      return ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z'));
    }

    private static bool IsDigit(char c)
    {
      return (c >= '0' && c <= '9');
    }

    public static class RandomPasswordGenerator
    {
      /// <summary>
      /// One generator instance is shared by all calls, so access to it is locked.
      /// </summary>
      static RandomNumberGenerator _random = RandomNumberGenerator.Create();
      public static string FormPassword(Type type)
      {
        // Default and any unlisted value fall through to lowercase, and UpperLowerCase yields only
        // capitals.
        switch (type)
        {
          case Type.Numeric:
            return "0123456789";
          case Type.SpecialCharacters:
            return "!@#$%^*-+=~?";
          case Type.UpperLowerCase:
            return "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
          default:
            return "abcdefghijklmnopqrstuvwxyz";
        }
      }

      /// <summary>
      /// Draws length characters from part with replacement, each chosen uniformly.
      /// </summary>
      public static string GetBase(int length, string part)
      {
        char[] chars = part.ToCharArray();
        StringBuilder res = new StringBuilder(length);
        for (int i = 0; i < length; i++)
        {
          res.Append(chars[NextIndex(chars.Count())]);
        }
        return res.ToString();
      }

      private static int NextIndex(int max)
      {
        if (max <= 1)
          return 0;
        var bytes = new byte[4];
        // limit is the largest multiple of max not above uint.MaxValue. For max 26 it is
        // 4294967274, and rejecting values at or above it keeps value % max unbiased.
        uint limit = uint.MaxValue - uint.MaxValue % (uint)max;
        uint value;
        do
        {
          lock (_random)
            _random.GetBytes(bytes);
          value = BitConverter.ToUInt32(bytes, 0);
        } while (value >= limit);
        return (int)(value % (uint)max);
      }
    }
  }
}

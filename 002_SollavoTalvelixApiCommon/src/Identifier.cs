using System.Text.RegularExpressions;
using System;
namespace Sollavo.TalvelixApiCommon
{
  /// <summary>
  /// Class representing securities identifiers.
  /// </summary>
  public static class Identifier
  {
    /// <summary>
    /// Class representing any identifier.
    /// </summary>
    public const string ANY = "ANY";

    /// <summary>
    /// Class representing and ISIN identifier.
    /// </summary>
    public const string ISIN = "ISIN";

    /// <summary>
    /// Class representing a CUSIP identifier.
    /// </summary>
    public const string CUSIP = "CUSIP";
    
    /// <summary>
    /// Class representing a QUICK identifier.
    /// </summary>
    public const string QUICK = "QUICK";

    /// <summary>
    /// Class representing a SEDOL identifier.
    /// </summary>
    public const string SEDOL = "SEDOL";

    /// <summary>
    /// Class representing a TICKER identifier.
    /// </summary>
    public const string TICKER = "TICKER";

    /// <summary>
    /// Class representing an DXLID identifier.
    /// </summary>
    public const string DXLID = "DXLID";

    /// <summary>
    /// DE InHouse ID
    /// </summary>
    public const string INSTRUMENTID = "INSTRUMENTID";
    public const string INSTRUMENTTYPE = "INSTRUMENTTYPE";
    public const string RANK = "RANK";
    public const string RANKTYPE = "RANKTYPE";
    public const string MARKET = "MARKET";
    public const string AUTH = "AUTH";
    public const string ENTITY = "ENTITY";
    public const string ACCOUNT = "ACCOUNT";
    public const string COUNTERPART = "COUNTERPART";
    public const string SOURCE = "SOURCE";

    public const string FILTER = "FILTER";
    public const string BBGID = "BBGID";
    public const string DE_INHOUSE = "DE_INHOUSE";

    public const string TYPE_ANY = "Any";
    public const string TYPE_EQUITY = "Equity";
    public const string TYPE_US_EQUITY = "UsEquity";
    public const string TYPE_EURO_EQUITY = "EuroEquity";
    public const string TYPE_BOND = "Bond";

    /// <summary>
    /// Also used as the modulus 10 in every check-digit sum below, not only as the DXLID length.
    /// </summary>
    private const int DXLID_LENGTH = 10;
    private static string m_isinValidationPattern = "^[A-Za-z0-9]*$";
    private static string m_cusipValidationPattern = "^[A-Za-z0-9]*$";
    private static string m_sedolValidationPattern = "^[A-Za-z0-9]*$";
    private static string m_tickerValidationPattern = @"^[A-Za-z0-9\.\-\&\* ]*$";
    private static string m_dxlidValidationPattern = "^DX[0-9]*$";
    private static string m_bbgidValidationPattern = "^BBG[A-Z0-9]*$";

    /// <summary>
    /// Checks if a particular identifier is valid
    /// </summary>
    /// <param name="identifier">Identifier to check for</param>
    /// <param name="type">Type of Identifier</param>
    /// <returns>true if valid</returns>
    public static bool IsValid(string identifier,string type) {
      string suggestedValue = null;
      return IsValid(identifier,type, out suggestedValue);
    }

    /// <summary>
    /// Checks if a particular identifier is valid, returning a 
    /// suggested value if it is invalid
    /// </summary>
    /// <param name="identifier">Identifier to check for</param>
    /// <param name="type">Type of Identifier</param>
    /// <param name="suggestedValue">out the suggestedValue</param>
    /// <returns>true if valid</returns>
    public static bool IsValid(string identifier,string type, out string suggestedValue) {
      suggestedValue = null;
      if (string.IsNullOrEmpty(identifier)) return false;

      // Normalised before any length test, so surrounding spaces do not count and lower case is
      // accepted.
      identifier = identifier.ToUpper();
      identifier = identifier.Trim();
      int i;

      // Calculated values
      int total = 0,
          temp;

      switch (type) {
        case ISIN:

          string tempIdentifier = "";

          // A 12-character BBG value passes the ISIN pattern, so it is rejected explicitly and
          // left for the BBGID check.
          if (identifier.Length != 12 || !Regex.IsMatch(identifier, m_isinValidationPattern)
              || identifier.StartsWith("BBG", StringComparison.InvariantCultureIgnoreCase)) return false;
          // Set before the check-digit test, so a structurally valid ISIN comes back unchanged
          // when the digit matches.
          suggestedValue = identifier;

          // The ISIN isn't a valid number, so we discount it
          if (!int.TryParse(identifier[11].ToString(), out i)) return false;

          // Get the value as we'd expect it - this is a horrible hack
          for (int ix = 0; ix < 11; ix++) tempIdentifier += mapChar(identifier[ix]);

          for (int ix = 0; ix < tempIdentifier.Length; ix++) {
            // Doubling starts from the rightmost digit: parity is taken against the total length
            // so the last digit is always doubled.
            if ((ix + tempIdentifier.Length) % 2 == 0) temp = mapChar(tempIdentifier[ix]);
            else temp = mapChar(tempIdentifier[ix]) * 2;

            // A doubled digit above 9 is replaced by its digit sum, for example 14 becomes 1 + 4 =
            // 5.
            if (temp > 9) {
              string tempString = temp.ToString();
              temp = mapChar(tempString[0]) + mapChar(tempString[1]);
            }
            total += temp;
          }

          // Get the check digit it should be, then trim into a range of 0 - 9
          int check = DXLID_LENGTH - total % DXLID_LENGTH;
          check = check % DXLID_LENGTH;

          // We can return true if they're the same
          if (i == check) return true;
          // The suggestion keeps the first 11 characters and appends the computed digit.
          suggestedValue = identifier.Substring(0, 11);
          suggestedValue = suggestedValue + check.ToString();
          break;
        case CUSIP:
          if (identifier.Length != 9 || !Regex.IsMatch(identifier, m_cusipValidationPattern)) return false;
          suggestedValue = identifier;

          // Calulate the total
          for (int ix = 0; ix < identifier.Length - 1; ix++) {
            temp = mapChar(identifier[ix]);
            if (ix % 2 != 0) temp = temp * 2;
            // Same digit sum as for ISIN: 16 becomes 6 + 1 = 7.
            if (temp > 9) temp = (temp % DXLID_LENGTH) + (temp / DXLID_LENGTH);

            total += temp;
          }

          // Does the last number of the identifier equal to the 
          // check digit we've calulated
          i = mapChar(identifier[identifier.Length - 1]);
          int chkDigit = (DXLID_LENGTH - total % DXLID_LENGTH) % DXLID_LENGTH;
          if (chkDigit == i) return true;
          suggestedValue = identifier.Substring(0, 8);
          suggestedValue = suggestedValue + chkDigit.ToString();
          break;
        case SEDOL:
          if (identifier.Length != 7 || !Regex.IsMatch(identifier, m_sedolValidationPattern)) return false;
          suggestedValue = identifier;

          // Check for invalid characters first
          foreach (char c in identifier) {
            // Unreachable after upper-casing and the pattern check, which already limit the text
            // to A-Z and 0-9.
            if ((c < 'A' || c > 'Z') && (c < '0' || c > '9')) return false;
          }

          // Weights for the first six characters; for example 0263494 gives 0+6+6+21+12+81 = 126,
          // so the check is 4.
          int[] multipliers = { 1, 3, 1, 7, 3, 9 };
          for (int ix = 0; ix < identifier.Length - 1; ix++) {
            temp = mapChar(identifier[ix]);
            total += temp * multipliers[ix];
          }

          // Does the check digit equal the last number of sedol given
          // to us?
          i = mapChar(identifier[identifier.Length - 1]);
          int checkDigit = ((DXLID_LENGTH - total % DXLID_LENGTH) % DXLID_LENGTH);

          if (checkDigit == i) return true;
          suggestedValue = identifier.Substring(0, 6);
          suggestedValue = suggestedValue + checkDigit.ToString();

          break;
        case QUICK:
          i = 0;
          // Exactly four characters that parse as an integer; a sign such as "-123" also passes.
          if (identifier.Length != 4 || !Int32.TryParse(identifier, out i)) return false;
          suggestedValue = identifier;

          return true;

        case TICKER:
          if (identifier.Length <= 0 || !Regex.IsMatch(identifier, m_tickerValidationPattern)) return false;
          suggestedValue = identifier;

          return true;
        case DXLID:
          if (identifier.Length != DXLID_LENGTH || !Regex.IsMatch(identifier, m_dxlidValidationPattern)) return false;
          suggestedValue = identifier;

          return true;
        case BBGID:
          // BBGID uses the same alternating doubling as CUSIP across its first 11 characters.
          if (identifier.Length != 12 || !Regex.IsMatch(identifier, m_bbgidValidationPattern)) return false;
          suggestedValue = identifier;

          // Compute the checksum
          for (int ix = 0; ix < identifier.Length - 1; ix++) {
            temp = mapChar(identifier[ix]);
            if (ix % 2 != 0) temp = temp * 2;
            if (temp > 9) temp = (temp % DXLID_LENGTH) + (temp / DXLID_LENGTH);

            total += temp;
          }

          i = mapChar(identifier[identifier.Length - 1]);
          int bbgcheckDigit = (DXLID_LENGTH - total % DXLID_LENGTH) % DXLID_LENGTH;
          if (bbgcheckDigit == i) return true;
          suggestedValue = identifier.Substring(0, identifier.Length - 1);
          suggestedValue = suggestedValue + bbgcheckDigit.ToString();
          break;
        case DE_INHOUSE:
          if (identifier.Length <= 0) return false;
          suggestedValue = identifier;

          return true;
        // Unknown types, including ANY, are accepted without checking and leave suggestedValue
        // null.
        default:

          // we allow any others
          return true;
      }
      // Reached only when a check digit did not match; suggestedValue then holds the corrected
      // identifier.
      return false;
    }

    /// <summary>
    /// Infers the type of identifier to use.
    /// </summary>
    /// <param name="identifier">The identiifier.</param>
    /// <returns>Inferred Identifier type. "Ticker" as a backup</returns>
    public static string InferType(string identifier) {
      if (IsValid(identifier, ISIN)) {
        return ISIN;
      }

      if (IsValid(identifier, CUSIP)) {
        return CUSIP;
      }

      if (IsValid(identifier, SEDOL)) {
        return SEDOL;
      }

      if (IsValid(identifier, QUICK)) {
        // A QUICK match is reported as ANY, not QUICK.
        return ANY;
      }

      if (IsValid(identifier, DXLID)) {
        return DXLID;
      }

      if (IsValid(identifier, BBGID)) {
        return BBGID;
      }

      return TICKER;
    }

    /// <summary>
    /// Maps a character to an integer value
    /// </summary>
    /// <param name="c">Character to map</param>
    /// <returns>Integer version of that character</returns>
    
    private static int mapChar(char c) {
      if (c >= '0' && c <= '9') return (int)c - '0';
      // Letters map to 10 for A through 35 for Z; characters outside 0-9 and A-Z give values
      // outside that range.
      return ((int)c - 'A') + DXLID_LENGTH;
    }

    /// <summary>
    /// URL Encodes Identifier 
    /// </summary>
    /// <param name="original">Identifier To Encode</param>
    /// <returns>Encoded Identifier</returns>
    public static string encode(string original) {
      // Only "=" is replaced; other characters that need escaping in a URL are left as they are.
      return original.Replace("=", "%EQ%");
    }

    /// <summary>
    /// URL Decodes Identifier 
    /// </summary>
    /// <param name="original">Identifier To Decode</param>
    /// <returns>Decoded Identifier</returns>
    public static string decode(string original) {
      return original.Replace("%EQ%", "=");
    }
  }
}

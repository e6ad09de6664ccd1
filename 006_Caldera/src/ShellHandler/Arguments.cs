/*
 * Parses command-line switches into a case-insensitive key/value store and writes them back out as
 * "/key:value" text. The constructor walks the token array once. It keeps the name of the last
 * switch that has no value yet in a local, so the next bare token becomes that switch's value. A
 * switch followed by another switch, or left at the end of the array, is stored as "true". The
 * static properties give the switch names that callers pass to the indexer and ContainsKey.
 * ToCommandLine and ToArgumentList write the store back out, and ToCommandLine can mask password
 * switches.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using log4net;

namespace Caldera.ShellHandler
{
  public class Arguments
  {
    /// <summary>
    /// Backing store. StringDictionary compares keys case-insensitively and keeps them in lower
    /// case, so "/MDKSERVER:x" is found under MdkServer, and keys come back lower-cased when
    /// written out.
    /// </summary>
    StringDictionary parameters;

    /// <summary>
    /// Switch names as typed after "/" or "-". Lookups through the indexer ignore case, so these
    /// spellings need not match the command line exactly.
    /// </summary>
    public static String MdkServer
    {
      get { return "mdkServer"; }
    }

    public static String MdkUserName
    {
      get { return "mdkUserName"; }
    }

    public static String MdkPassword
    {
      get { return "mdkPassword"; }
    }

    public static String UserXSServer
    {
      get { return "userXSServer"; }
    }

    public static String UserXSUserName
    {
      get { return "userXSUserName"; }
    }

    public static String UserXSPassword
    {
      get { return "userXSPassword"; }
    }

    public static String UserXSDeploymentUrl
    {
        get { return "userXSDeploymentUrl"; }
    }

    public static String LogonServer
    {
      get { return "logonServer"; }
    }

    public static String Deploy
    {
      get { return "deploy"; }
    }

    public static String DeploymentPackagePath
    {
      get { return "deploymentPackagePath"; }
    }

    public static String DeployOnly
    {
      get { return "deployOnly"; }
    }

    public static String OutDir
    {
      get { return "outDir"; }
    }

    public static String App
    {
      get { return "app"; }
    }

    public static String ResetCache
    {
      get { return "resetCache"; }
    }

    public static String UseHttp10
    {
      get { return "useHttp10"; }
    }

    public static String Compression
    {
      get { return "compression"; }
    }

    public static String SplashScreen
    {
      get { return "splashScreen"; }
    }

    public static String Log
    {
      get { return "log"; }
    }

    public static String Proxy
    {
      get { return "proxy"; }
    }

    public static String ProxyUserName
    {
      get { return "proxyUserName"; }
    }

    public static String ProxyPassword
    {
      get { return "proxyPassword"; }
    }

    public static String ProxyDomain
    {
      get { return "proxyDomain"; }
    }


    public static String SkipAppCheck
    {
      get { return "skipAppCheck"; }
    }



    public static String StartPagePath
    {
      get { return "startPagePath"; }
    }


    public static String HelpPath
    {
      get { return "helpPath"; }
    }

    public static String RtdServerPort
    {
      get { return "rtdServerPort"; }
    }

    public static String SyncRootName
    {
      get { return "syncRootName"; }
    }

    public static String AutoLogOn
    {
      get { return "autoLogOn"; }
    }


    public static String RollingLogFile
    {
      get { return "rollingLogFile"; }
    }


    public static String StatisticsServer
    {
        get { return "statisticsServer"; }
    }


    public static String LauncherVersion
    {
        get { return "launcherVersion"; }
    }

    public static String MioServer
    {
        get { return "mioServer"; }
    }

    public static String InsSupport
    {
        get { return "insSupport"; }
    }

    public static String SilobreakerServer
    {
        get { return "silobreakerServer"; }
    }


    public static String Debug
    {
        get { return "debug"; }
    }

    public static String LocalDeploymentPath
    {
        get { return "localDeploymentPath"; }
    }

    public static String UserDataPath
    {
        get { return "userDataPath"; }
    }

    public static String QmbServer
    {
        get { return "qmbServer"; }
    }

    public static String Bus
    {
        get { return "bus"; }
    }

    public static String BusServer
    {
        get { return "busServer"; }
    }


    public static String CenterToParent
    {
        get { return "centerToParent"; }
    }


    public static String NoQuotesUser
    {
        get { return "noQuotesUser"; }
    }

    public static String NoEodBondsUser
    {
        get { return "noEodBondsUser"; }
    }

    public static String NoEodCdsUser
    {
        get { return "noEodCdsUser"; }
    }

    public static String NoEodTranchesUser
    {
        get { return "noEodTranchesUser"; }
    }

    public static String NoEodCdsIndexUser
    {
        get { return "noEodCdsIndexUser"; }
    }

    public static String NoEodLoansUser
    {
        get { return "noEodLoansUser"; }
    }

    public static String NoIdcUser
    {
        get { return "noIdcUser"; }
    }

    public static String DownloadChunkSizeKB
    {
        get { return "downloadChunkSizeKB"; }
    }

    public static String AccountTestOnly
    {
        get { return "accountTestOnly"; }
    }

    public static String LibraryVersion
    {
        get { return "libraryVersion"; }
    }

    public Arguments()
    {
      parameters = new StringDictionary();
    }

    /// <summary>
    /// Accepts forms such as "/deploy", "/outDir:C:\x", "-app=Foo" and "/log file.txt". A null
    /// array gives an empty set, and for a repeated switch the first value is kept.
    /// </summary>
    public Arguments(string[] args) : this()
    {
      // Splits off a leading "-", "--" or "/" and the first ":" or "=" separator (spaces around "="
      // allowed). The limit of 3
      // keeps later colons in the value, so "/proxy:host:8080" gives "", "proxy" and "host:8080".
      Regex parser = new Regex(@"^-{1,2}|^/|\s*=\s*|:",
          RegexOptions.IgnoreCase | RegexOptions.Compiled);
      // Strips at most one quote character from each end of a value, so a quoted path such as
      // "C:\My Dir" is stored without its quotes.
      Regex remover = new Regex(@"^['""]?(.*?)['""]?$",
          RegexOptions.IgnoreCase | RegexOptions.Compiled);

      // Name of a switch still waiting for its value, or null when none is pending.
      string current = null;

      if (args != null)
        foreach (string tmp in args)
        {
          // Only tokens beginning with - or / are split as switches; anything else becomes a
          // single value part. A value that itself begins with - or /, such as -5, is therefore
          // read as a switch.
          string[] parts = (tmp.StartsWith("-") || tmp.StartsWith("/")) ? parser.Split(tmp, 3) : new string[] { tmp };

          switch (parts.Length)
          {
            // Not a key but a value
            case 1:
              // A bare token with no pending switch is dropped.
              if (current != null)
              {
                //This calling is to not blow up on duplicates.
                if (!parameters.ContainsKey(current))
                {
                  parts[0] = remover.Replace(parts[0], "$1");
                  parameters.Add(current, parts[0]);
                }
                current = null;
              }
              break;

            // Key without value
            case 2:
              {
                //The last key had no value
                if (current != null && !parameters.ContainsKey(current))
                  parameters.Add(current, "true");
                // Hold the name until the next token shows whether it carries a value.
                current = parts[1];
                break;
              }
            // Key with value
            case 3:
            {
              //The last key had no value
              if(current != null && !parameters.ContainsKey(current))
                parameters.Add(current, "true");
              // The pending switch was stored first, so "/a /b:1" gives a=true and then b=1.
              current = parts[1];

              //To handle duplicated params.
              if (!parameters.ContainsKey(current))
              {
                parts[2] = remover.Replace(parts[2], "$1");
                parameters.Add(current, parts[2]);
              }
              // Cleared so that a following bare token is not taken as a second value for this
              // switch.
              current = null;
              break;
            }
          }
        }
      //The command with no value at the end of the commandline
      if (current != null && !parameters.ContainsKey(current))
        parameters.Add(current, "true");
    }


    /// <summary>
    /// Retrieve a parameter value if it exists
    /// </summary>
    public string this[string key]
    {
      // Returns null for an absent key. The setter adds or overwrites, unlike the constructor,
      // which keeps the first value.
      get { return (parameters[key]); }
      set { parameters[key] = value; }
    }


    public bool ContainsKey(string key)
    {
      return (parameters.ContainsKey(key));
    }


    public string ToCommandLine()
    {
      return ToCommandLine(false);
    }

    /// <summary>
    /// Joins the entries as space-separated "/key:value" in the dictionary's enumeration order,
    /// with each value written unquoted, exactly as stored. With hidePasswords, any key containing
    /// "password" in any case, such as mdkPassword or proxyPassword, is shown as ****.
    /// </summary>
    public string ToCommandLine(bool hidePasswords)
    {
      StringBuilder result = new StringBuilder();
      foreach (string key in parameters.Keys)
        if (hidePasswords && key.ToUpper(CultureInfo.InstalledUICulture).Contains("PASSWORD"))
          result.AppendFormat("{0}/{1}:****", (result.Length > 0 ? " " : ""), key);
        else
          result.AppendFormat("{0}/{1}:{2}", (result.Length > 0 ? " " : ""), key, parameters[key]);

      return result.ToString();
    }

    /// <summary>
    /// Same "/key:value" pairs as ToCommandLine, but one array element each and never masked.
    /// </summary>
    public string[] ToArgumentList()
    {
      List<string> result = new List<string>();
      foreach (string key in parameters.Keys)
        result.Add(string.Format("/{0}:{1}", key, parameters[key]));

      return result.ToArray();
    }


    /// <summary>
    /// Matches the key case-insensitively, the same way as lookups.
    /// </summary>
    public void RemoveArgument(string key)
    {
      parameters.Remove(key);
    }
  }
}

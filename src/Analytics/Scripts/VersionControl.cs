/*
 * Compares the version last stored in the user profile with the running build's version and logs
 * whether it counts as an update. Start runs ProcessVersionControl once. It checks both strings
 * against the "v3.3.3 (a)" pattern, FormatVersion turns each into integers, and IsVersionUpdate
 * compares them. The result is only logged.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public class VersionControl : MonoBehaviour
{

    /// <summary>
    /// Set to true once ProcessVersionControl reaches its end, whether or not both formats matched.
    /// </summary>
    private bool endVersionControl = false;
    
    public void Start()
    {
        this.ProcessVersionControl();
    }


    /*
     * <summary>
     * Each format is v3.3.3 (a)
     * </summary>
     **/
    public void ProcessVersionControl()
    {
        // Check stored local storage
        if ( !PlayerPrefs.HasKey("appVersion") )
        {
        }

        string localStoredVersion = Manager.UserProfileManager.LastVersion;
        string currentVersion = Manager.Version;
        Debug.Log(localStoredVersion + " " + currentVersion );

        // FormatVersion relies on the space-separated suffix and leading 'v' that the pattern
        // requires, so the comparison runs only after both strings match.
        if (CheckVersionFormat(localStoredVersion) && CheckVersionFormat(currentVersion))
        {
            // safely call is version update <from> , <to> 
            Debug.Log("IsVersionUpdate " + IsVersionUpdate(localStoredVersion, currentVersion));
        }
        else
        {
            Debug.Log("format is incorrect in one of the version " + localStoredVersion + ", " + currentVersion);
        }

        this.endVersionControl = true;
    }

    // only to verify the format that is correct not for incorrect version
    private bool CheckVersionFormat(string version)
    {
        // Unanchored, case-insensitive search for a v-prefixed three-number group, a space and one
        // letter in parentheses.
        string regxVersion = @"(v\d+.\d+.\d+ \([a-z]\))";

        Regex rgx = new Regex(regxVersion, RegexOptions.IgnoreCase);
        return rgx.IsMatch(version);
    }


    /* 
     * return list of number in the format ex. v3.3.3 (a)
     * 
     **/
    private List<int> FormatVersion(string version)
    {
        List<int> versionList = new List<int>();
        // Example "v3.3.3 (a)": the space split gives "v3.3.3" and "(a)", the first part splits
        // into "v3", "3", "3", and dropping the first character of the first piece yields 3, 3, 3.
        string[] allNumberList = version.Split(' ');
        if (allNumberList.Length > 1)
        {
            allNumberList = allNumberList[0].Split('.');
        }

        for (int i = 0; i < allNumberList.Length; i++)
        {
            versionList.Add(int.Parse((i == 0) ? allNumberList[i].Substring(1): allNumberList[i]));
        }

        return versionList;
    }
    public bool IsVersionUpdate(string fromVersion, string toVersion)
    {
        List<int> fVersionNo = this.FormatVersion(fromVersion);
        List<int> tVersionNo = this.FormatVersion(toVersion);

        // Returns true at the first component, checked major, minor then patch, where toVersion is
        // larger; v3.3.3 to v3.4.0 fails the major test and passes at minor.
        if (tVersionNo[0] > fVersionNo[0])
        {
            return true;
        }
        else if (tVersionNo[1] > fVersionNo[1])
        {
            Debug.Log("1");
            return true;
        }
        else if (tVersionNo[2] > fVersionNo[2])
        {
            Debug.Log("2");
            return true;
        }
        return false;
    }
}

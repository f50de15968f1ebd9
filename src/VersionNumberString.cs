using UnityEngine;

public class VersionNumberString : SellariaLocalize
{
    public override void Localize() 
    {
        base.Localize();

        // The key is looked up again after the base localise so the label text can be replaced
        // with the formatted version.
        UILabel localLabel = _widget as UILabel;

        bool error;
        string versionString = SellariaLocalization.Instance.GetValue( key, out error);

        // On a missing key the label keeps what the base localise set.
        if(error) 
        {
            Debug.LogError("VersionNumberString - versionKey " + key + " not found in " +
                    SellariaLocalization.Instance.CurrentLanguage + " - " +
                        "gameObject ("+gameObject+")");

            return;
        }

        //When using Machiya fonts for Taiwan TC, the blank space in this package version string text
        //displayed after the version number incorrectly trims the string - Localization has added a preceding space on this string as a hack/fix
               
        if( versionString.Contains( "{0}" ) )
        {
            versionString = string.Format( versionString, new object[] { BuildConfig_Data.Instance.GameVersion } );            
        }

        // A leading space is always prepended to the shown text.
        localLabel.text = " "+versionString;
    }
}

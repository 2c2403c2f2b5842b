using System.Windows;

namespace Zenvelia.SDK.UI.SupportControls
{
    /// <summary>
    /// Which share property a generic support control edits.
    /// </summary>
    public enum GenericSupportControlType
    {
        SetShareName,
        SetSharePassword,
        SetShareExpirationDate
    }

    /// <summary>
    /// Apply commits the control's current input; false when it rejected the input.
    /// </summary>
    public interface IGenericControl
    {
        bool Apply();
    }
}

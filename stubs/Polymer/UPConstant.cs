// Stands in for the Polymer ad SDK's UPConstant (privacy status values).
namespace Polymer
{
    public class UPConstant
    {
        public enum UPAccessPrivacyInfoStatusEnum
        {
            UPAccessPrivacyInfoStatusUnkown,
            UPAccessPrivacyInfoStatusAccepted,
            UPAccessPrivacyInfoStatusDefined,
            UPAccessPrivacyInfoStatusFailed
        }
    }
}

/*
 * Integer codes for choosing an SDK zone (foreign, China or automatic), plus an enum of
 * privacy-info access states.
 */
namespace Polymer {
	public class UPConstant {
		public const int SDKZONE_FOREIGN	= 0;
		public const int SDKZONE_CHINA		= 1;
		public const int SDKZONE_AUTO		= 2;

		public enum UPAccessPrivacyInfoStatusEnum {
			UPAccessPrivacyInfoStatusUnkown,
			UPAccessPrivacyInfoStatusAccepted,
			UPAccessPrivacyInfoStatusDefined,
			UPAccessPrivacyInfoStatusFailed,
		}
	}
}

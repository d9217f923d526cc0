/*
 * Supplies fixed text and links for a travel assistance screen. It picks the App Store label and
 * link on iOS and the Play Store ones on every other platform.
 */
using System.Diagnostics.CodeAnalysis;
using Microsoft.Maui.Devices;
using WelsaVan.Core.Constants;

namespace WelsaVan.Core.ViewModels;

public class TravelAssistanceVM
{
	public string PhoneNumber => PhoneNumberConstants.TravelAssistancePhoneNumber;

	[ExcludeFromCodeCoverage]
	public string TravelAssistanceValue => "assistamerica.com";

	public string TravelAssistanceUrl => UrlConstants.TravelAssistanceUrl;

	[ExcludeFromCodeCoverage]
	public string MobileLabel => "Mobile App";

	public string MobileValue => GetDeviceInfo.Platform == DevicePlatform.iOS ? "App Store" : "Play Store";

	public string MobileUrl =>
		GetDeviceInfo.Platform == DevicePlatform.iOS ?
			UrlConstants.iOSAssistAmerica :
			UrlConstants.AndroidAssistAmerica;

	/// <summary>
	/// The setter lets callers replace the device info that MobileValue and MobileUrl read. It
	/// starts as the current device.
	/// </summary>
	public IDeviceInfo GetDeviceInfo { get; set; } = DeviceInfo.Current;

}

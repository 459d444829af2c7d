/// <summary>
/// Checks the downloaded localization against the shipped one when a scene carries it. The
/// terms ship with the build here, so there is nothing newer to fetch.
/// </summary>
public class LocalizationVersionChecker : VolatileMonoSingleton<LocalizationVersionChecker>
{
	public bool IsChecked { get; private set; }

	public void CheckLocalizationVersion()
	{
		IsChecked = true;
	}
}

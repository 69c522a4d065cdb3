//Told by cPrivacyHelper about the player's answer to the privacy (data consent) question
public interface IPrivacyListener
{
	void OnConsentGiven(bool bConsented);
	void OnConsentBypassed();
}

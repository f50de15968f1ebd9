/// <summary>
/// Builds the base interstitial's ad query from the Zone chosen on the component.
/// </summary>
public class BurstlyInterstitial : Interstitial
{
	protected override void CreateAdQuery()
	{
		this._query = new BurstlyAdQuery(this.Zone);
	}

	public BurstlyIds.ZoneIdTypes Zone;
}

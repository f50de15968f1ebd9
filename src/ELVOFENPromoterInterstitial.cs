/*
 * Builds the base interstitial's ad query from the ad Type chosen on the component.
 */
using System;

public class ELVOFENPromoterInterstitial : Interstitial
{
	protected override void CreateAdQuery()
	{
		this._query = new ELVOFENPromoterAdQuery(this.Type);
	}

	public ELVOFENPromoterBinding.AdType Type;
}

/*
 * Each public method saves the given price text to PlayerPrefs under its own fixed key,
 * overwriting any earlier value there.
 */
using UnityEngine;

public class RetrievePriceInfo : MonoBehaviour {

	public void setEnergy1Price(string price) {
		PlayerPrefs.SetString("Energy1Price",price);
	}

	public void setEnergy2Price(string price){
		PlayerPrefs.SetString("Energy2Price",price);

	}

	public void setEnergy3Price(string price){
		PlayerPrefs.SetString("Energy3Price",price);
		
	}

	public void setEnergy4Price(string price){
		PlayerPrefs.SetString("Energy4Price",price);
		
	}

	public void setProPrice(string price){
		PlayerPrefs.SetString("ProPrice",price);
		
	}
}

/*
 * Holds a price label and one StoreObject for each of three platforms.
 */
using UnityEngine;

public class StoreItem : MonoBehaviour {

	public UILabel priceLabel;
	public StoreObject storeObjectWP8;
	public StoreObject storeObjectANDROID;
	public StoreObject storeObjectIOS;

}

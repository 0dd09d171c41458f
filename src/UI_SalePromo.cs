/*
 * Each Init adds a gem count, a price and a product at one shared index of three parallel lists,
 * then shows the panel.
 */
using System.Collections.Generic;
using UnityEngine;

public class UI_SalePromo : MonoBehaviour
{
	public List<int> gems = new List<int>();
	public List<string> prices = new List<string>();
	public List<string> products = new List<string>();

	public void Init(int gems, string price, string product)
	{
		this.gems.Add(gems);
		prices.Add(price);
		products.Add(product);
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}
}

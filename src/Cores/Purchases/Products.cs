/*
 * Turns the universe list into store product definitions: each universe flagged Purchasable
 * becomes a non-consumable product under its ProductId, in list order, and the rest are skipped.
 */
using System.Collections.Generic;
using UnityEngine.Purchasing;

namespace Cores.Purchases
{
	public static class Products
	{
		public static List<ProductDefinition> GenerateList(Universes.UniverseList _list)
		{
			List<ProductDefinition> _listProduct = new List<ProductDefinition>();
			foreach(Universes.Data _universe in _list.List)
			{
				if(_universe.Purchasable)
					_listProduct.Add(new ProductDefinition(_universe.ProductId, ProductType.NonConsumable));
			}
			return _listProduct;
		}
	}
}

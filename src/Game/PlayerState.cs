/*
 * Static access to the player's money, potato and vegetable totals, each stored in
 * Context.DataHelper under its own key. The Append methods add an amount that may be negative and
 * return the value callers treat as the new total, as PContext does when it deducts a fine.
 */
using Branovia.PotatoBaron.Library.Common;
using UnityEngine;

namespace Branovia.PotatoBaron.Game
{
	public static class PlayerState
	{
		private const string MoneyPref = "PlayerState_money";
		private const string PotatoPref = "PlayerState_potato";
		private const string VegetablePref = "PlayerState_vegetable";

		public static long GetMoneyCount()
		{
			return Context.DataHelper.GetLong(MoneyPref);
		}

		public static long AppendMoneyCount(long count)
		{
			return Context.DataHelper.AppendLong(MoneyPref, count);
		}

		public static long GetPotatoCount()
		{
			return Context.DataHelper.GetLong(PotatoPref);
		}

		public static long AppendPotatoCount(long count)
		{
		    Debug.Log("[PlayerState] AppendPotatoCount : " + count);
			return Context.DataHelper.AppendLong(PotatoPref, count);
		}

		public static long GetVegetableCount()
		{
			return Context.DataHelper.GetLong(VegetablePref);
		}

		public static long AppendVegetableCount(long count)
		{
			return Context.DataHelper.AppendLong(VegetablePref, count);
		}
	}
}

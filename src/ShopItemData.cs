/*
 * Holds one shop offer: ID, price, category, a one-time flag, a sprite flag and parallel arrays of
 * item types and amounts. It can be built from values or read from a stream. Serialize writes the
 * fields in the order the stream constructor reads them: ID, two flags, price, category, item
 * count, then each item's type and amount.
 */
using UnityEngine;
using System.IO;
public class ShopItemData
{

	public enum Category
	{
		Bundles,
		Item,
		Powerups,
		Character

	}
	
	private int m_id;
	private bool m_hasMoreSprites;
	
	private int m_price;
	
	private InventoryManager.ItemList[] m_itemType;
	private short[] m_itemAmount;
	
	private Category m_shopCategory;
	
	private bool m_isOneTime;
	
	public ShopItemData (int id, bool hasMoreSprites, bool isOneTime, int price, InventoryManager.ItemList[] itemType, short[] itemAmount, Category shopCategory)
	{
		m_id = id;
		m_hasMoreSprites = hasMoreSprites;
		m_isOneTime = isOneTime;
		m_price = price;
		m_itemType = itemType;
		m_itemAmount = itemAmount;
		m_shopCategory = shopCategory;
	}
	
	public ShopItemData(MemoryStream ms)
	{
		m_id = CUtils.ReadFromStreamInt(ms);
		m_hasMoreSprites = CUtils.ReadFromStreamBool(ms);
		
		m_isOneTime = CUtils.ReadFromStreamBool(ms);
		
		m_price = CUtils.ReadFromStreamInt(ms);
		
		m_shopCategory = (Category)CUtils.ReadFromStreamInt(ms);
		
		// The count sizes both arrays, and each type is followed by its amount; count 2 reads
		// type, amount, type, amount.
		int count = CUtils.ReadFromStreamInt(ms);
		
		
		m_itemType = new InventoryManager.ItemList[count];
		m_itemAmount = new short[count];
		for (int i=0; i < m_itemType.Length; i++)
		{
			m_itemType[i] = (InventoryManager.ItemList)CUtils.ReadFromStreamInt(ms);
			
			m_itemAmount[i] = CUtils.ReadFromStreamShort(ms);
		}
	}
	
	public int ID
	{
		get {
			return m_id;
		}
	}
	public bool HasMoreSprites {
		get {
			return m_hasMoreSprites;
		}
	}
	public int Price {
		get {
			return m_price;
		}
	}
	
	public int ItemCount
	{
		get {
			return m_itemType.Length;
		}
	}
	
	/// <summary>
	/// The index must be below ItemCount; types and amounts share indices.
	/// </summary>
	public InventoryManager.ItemList getItemType(int index)
	{
		return m_itemType[index];
	}
	public int getItemAmount(int index)
	{
		return m_itemAmount[index];
	}
	
	public Category ShopCategory {
		get {
			return m_shopCategory;
		}
	}
	
	public bool OneTime
	{
		get
		{
			return m_isOneTime;
		}
	}
	
	public void Serialize(MemoryStream ms)
	{
		CUtils.WriteToStream(ms, ID);
		CUtils.WriteToStream(ms, HasMoreSprites);
		CUtils.WriteToStream(ms, OneTime);
		
		CUtils.WriteToStream(ms, Price);
		
		// Enums go out as ints, matching the casts used when reading.
		CUtils.WriteToStream(ms, (int)m_shopCategory);
		
		CUtils.WriteToStream(ms, m_itemType.Length);
		for (int i=0; i < m_itemType.Length; i++)
		{
			CUtils.WriteToStream(ms, (int)m_itemType[i]);
			CUtils.WriteToStream(ms, m_itemAmount[i]);
		}
	}
}

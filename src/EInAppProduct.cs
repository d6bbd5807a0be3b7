/// <summary>
/// The store's products; each name is its product id. Values 0 to 5 are the six coin packages.
/// </summary>
public enum EInAppProduct
{
	coinpackage_0,
	coinpackage_1,
	coinpackage_2,
	coinpackage_3,
	coinpackage_4,
	coinpackage_5,
	starterpackage_0,
	starterpackage_1,
	adfreepackage
}

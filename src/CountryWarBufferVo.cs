/// <summary>
/// Public-field record with no logic: ten integers and a name, read and written directly by other
/// code.
/// </summary>
public class CountryWarBufferVo
{

    public int AddResources;
	
	public int buffType;
	
	public int BuffIcon ;
	
	public int CostDiamond ;
	
	public int CostGift ;
	
	public int CurrencyType;

	public int Duration ;
	
	public int duty ;
	
	
	public int id ;
	
	public int LeftTime ;
	
	public string Name ;
}

// The player's country-war state. Info stays null until the country-war data has been received; the chat uses
// it for the force channel ("Country_<force_id>").
public class CountryData
{
    public class CountryInfo
    {
        public int force_id;    // the player's own force, 1..4
    }

    private static CountryData s_instance;

    public static CountryData Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = new CountryData();
            }
            return s_instance;
        }
    }

    public CountryInfo Info;
    // Which part of the country-war map the next map reply refreshes (0 all, 1 resources).
    public int _mapAct { get; set; }
}

/*
 * 城市天气：the reply of queryCityWeather as JSonManager.ParseCityWeather copies it, all text.
 * city is the 6-digit area code; Config reads its first digits to find the default province and
 * city.
 */
public class CityWeather
{
    public string city;
    public string cityName;
    public string sysTime;
    public string temp1;
    public string temp2;
    public string temp3;
    public string weather1;
    public string weather2;
    public string weather3;
    public string wind1;
    public string wind2;
    public string wind3;
}

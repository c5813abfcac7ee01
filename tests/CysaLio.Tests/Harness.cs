/*
 * Runs as a child process for the tests, and the DOOR_SCENARIO environment variable picks one
 * scripted sequence of calls. The sequences cover Door screen calls, file sends, chat requests,
 * weather and radar helpers, and event checks. Each scenario writes what it got to the caller's
 * screen and ends with Door.Shutdown and an exit code that the tests assert. Only "screen", "send"
 * and "events" call Door.Startup first. A missing or unknown scenario matches no case, so Main
 * returns without writing anything.
 */
using CysaLio;
using CysaLio.Weather.Helper;

namespace CysaLio.Tests;

/// <summary>
/// Started by the tests as a door process: DOOR_SCENARIO picks what it does, the way the doors call Door.
/// </summary>
public static class Harness
{
    public static void Main()
    {
        // The handlers throw, so a hang-up or time-up ends up in the catch below with these
        // messages and exit code 100.
        Door.OnHangUp += (_, _) => throw new Exception("Caller Dropped Carrier");
        Door.OnTimeUp += (_, _) => throw new Exception("Ran Out Of Time");
        try
        {
            switch (Environment.GetEnvironmentVariable("DOOR_SCENARIO"))
            {
                case "screen":
                    // Startup returns an option string, which is echoed with the drop file's alias
                    // so the test can see what was read.
                    string option = Door.Startup();
                    Door.ClrScr();
                    Door.GotoXY(5, 3);
                    Door.TextColor(14);
                    Door.TextBackground(1);
                    Door.Write("█▀ option " + option + " " + Door.DropInfo.Alias);
                    // The interpolation reads two keys, left to right: the first is printed as its
                    // character code, and the second as returned. The `!` assumes the first read
                    // gives a value.
                    Door.WriteLn($"key {(int)Door.ReadKey()!.Value} {Door.ReadKey()}");
                    // Three TextBox fields follow, each printed after "field". The first two start
                    // empty with different masks, and the third starts from "9" and takes one
                    // extra argument.
                    Door.WriteLn("field " + Door.TextBox("", CharacterMask.FileNameWithWildcard, '\0', 8, 8, 14));
                    Door.WriteLn("field " + Door.TextBox("", CharacterMask.Numeric, '\0', 5, 5, 14));
                    Door.WriteLn("field " + Door.TextBox("9", CharacterMask.Numeric, '\0', 5, 5, 14, 0));
                    // "after more" is written only once More returns.
                    Door.More();
                    Door.WriteLn("after more");
                    // Exit code 7 marks a screen run that got this far, which keeps it apart from
                    // the 100 of the catch.
                    Door.Shutdown(7);
                    break;
                case "local":
                    // This runs without Startup: it prints the local-login flag, the alias, and
                    // whether StartupPath exists, then waits for one key.
                    Door.Write($"local {Door.LocalLogin} {Door.DropInfo.Alias} {Directory.Exists(Door.StartupPath)} █");
                    Door.WriteLn($" key {Door.ReadKey()}");
                    Door.Shutdown();
                    break;
                case "send":
                    Door.Startup();
                    string file = Environment.GetEnvironmentVariable("SEND_FILE")!;
                    // SEND_METHOD picks one of five sends, and any other value, or none, uses the
                    // batch send. The "stream" case maps the task to IsCompletedSuccessfully
                    // through ContinueWith, so a faulted send gives false instead of throwing from
                    // Result.
                    bool sent = Environment.GetEnvironmentVariable("SEND_METHOD") switch
                    {
                        "one" => LorledorFileTransfer.SendFileWithLrzsz(file).Result,
                        "saved" => LorledorFileTransfer.SendFileWithLrzszBatchSavedAndWorks99Percent(new List<string> { file }).Result,
                        "sexyz" => LorledorFileTransfer.SendFileWithSexyZLinux(file).Result,
                        "stream" => LorledorFileTransfer.SendFileAsync(file, Console.OpenStandardOutput()).ContinueWith(t => t.IsCompletedSuccessfully).Result,
                        _ => LorledorFileTransfer.SendFileWithLrzszBatch(new List<string> { file }).Result,
                    };
                    // FileTransferTests expects 1 after a sent file and 2 after a failure.
                    Door.Shutdown(sent ? 1 : 2);
                    break;
                case "quantasia":
                    // The three chat calls against the LLM stand-in; a key ends each pager.
                    string url = Environment.GetEnvironmentVariable("STUB_URL")!;
                    string key = Environment.GetEnvironmentVariable("STUB_KEY")!;
                    // One HttpClient serves all four chat calls.
                    var client = new HttpClient();
                    // Each call is waited on before the next. The fourth repeats the first with
                    // the key "wrong", so the request runs once more with a key that does not
                    // match.
                    Quantasia.ChatOllamaInput("hello ollama", "", client, true, key, "", url + "/api/chat", "llama3", "", 256, false).Wait();
                    Quantasia.ChatOpenAIInput("hello openai", "", client, true, key, "", url + "/v1/chat/completions", "llama3", "max_tokens", 256, false).Wait();
                    Quantasia.ChatLMStudioInput("hello lm studio", "", client, true, key, "", url + "/api/v1/chat", "llama3", "", 256, false).Wait();
                    Quantasia.ChatOllamaInput("wrong key", "", client, true, "wrong", "", url + "/api/chat", "llama3", "", 256, false).Wait();
                    Door.Shutdown(0);
                    break;
                case "weather-api":
                    // Each ApiHelper call of the weather door, one line of what came back.
                    var web = new HttpClient();
                    // The second name is printed only as whether its results came back null.
                    var geo = ApiHelper.OMGeoCode(web, "Springfield", 100).Result;
                    var none = ApiHelper.OMGeoCode(web, "Nowhereville", 100).Result;
                    // results[0] needs at least one match from the first lookup. An empty list
                    // throws, and the run ends through the catch with code 100.
                    Door.WriteLn($"geocode {geo.results.Count} {geo.results[0].admin1} {geo.results[0].population} none {none.results == null}");
                    var daily = ApiHelper.OMDailyForecast(web, "36.15", "-95.99", "US", 7).Result;
                    Door.WriteLn($"daily {daily.daily.time.Count} {daily.daily_units.temperature_2m_max} {daily.daily.sunrise[0].Length} {daily.json.Length > 0}");
                    var hourly = ApiHelper.OMHourlyForecast(web, "36.15", "-95.99", "CA").Result;
                    Door.WriteLn($"hourly {hourly.hourly.temperature_2m.Count} {hourly.hourly.precipitation_probability.Count}");
                    var combined = ApiHelper.OMCurrentCombined(web, "36.15", "-95.99", "US", 1).Result;
                    Door.WriteLn($"current {combined.current.current_units.temperature_2m} {combined.current.current.time.Length} today {combined.today.daily.weather_code.Count}");
                    // The "abroad" lookup is printed only as whether its properties came back
                    // null.
                    var nws = ApiHelper.NWSPointsForecast(web, "36.15", "-95.99", "sysop@bbs.example", "bbs.example").Result;
                    var abroad = ApiHelper.NWSPointsForecast(web, "51.5", "-0.12", "sysop@bbs.example", "bbs.example").Result;
                    Door.WriteLn($"nws {nws.properties.periods.Count} {nws.properties.periods[0].name} abroad {abroad.properties == null}");
                    var alerts = ApiHelper.NWSActiveAlerts(web, "36.15", "-95.99", 5, "sysop@bbs.example", "bbs.example").Result;
                    // The second alerts call uses the overload without an HttpClient.
                    var quiet = ApiHelper.NWSActiveAlerts("39.8", "-89.6", 5, "sysop@bbs.example", "bbs.example").Result;
                    Door.WriteLn($"alerts {alerts.features.Count} {alerts.features[0].properties.headline} quiet {quiet.features.Count}");
                    // The second lookup is printed through its status and message fields, not
                    // through an exception.
                    var ip = ApiHelper.IpToLatLon(web, "8.8.8.8").Result;
                    var privateIp = ApiHelper.IpToLatLon(web, "192.168.1.5").Result;
                    Door.WriteLn($"ip-api {ip.city} {ip.lat} private {privateIp.status} {privateIp.message}");
                    var info = ApiHelper.IpInfoToLatLon(web, "1.1.1.1", "token").Result;
                    var bogon = ApiHelper.IpInfoToLatLon(web, "10.0.0.7", "token").Result;
                    // The "bogon" and "wrong" lookups print only their message field.
                    var wrong = ApiHelper.IpInfoToLatLon(web, "no.such.ip", "token").Result;
                    Door.WriteLn($"ipinfo {info.city} {info.loc} bogon {bogon.message} wrong {wrong.message}");
                    var maps = ApiHelper.GetRadarJson(web).Result;
                    var rainbow = ApiHelper.GetRainbowAiRadar(web, "key", 36.15, -95.99, 6, false, true).Result;
                    Door.WriteLn($"radar {maps.radar.past.Count} {maps.host} rainbow {rainbow.tile.Count} {rainbow.time.Count}");
                    Door.Shutdown(0);
                    break;
                case "radar":
                    // RadarHelper as the weather door calls it; a key ends each screen.
                    var net = new HttpClient();
                    // The ANSI and sixel conversions each get their own frame fetch, with
                    // different numeric and boolean arguments. Each returned string is printed
                    // after its label.
                    var frames = ApiHelper.GetRainbowAiRadar(net, "key", 36.15, -95.99, 9, false, true).Result;
                    Door.WriteLn("ansi " + RadarHelper.ConvertRainbowAiRadar(net, frames, 9, 36.15, -95.99, "Tulsa", 9, "Radar", false, true, "sysop@bbs.example", false, "2026-02-01 00:01", "O", "", true, false, 10).Result);
                    var sixelFrames = ApiHelper.GetRainbowAiRadar(net, "key", 36.15, -95.99, 6, false, false).Result;
                    Door.WriteLn("sixel " + RadarHelper.ConvertRainbowAiSixelRadar(net, sixelFrames, 6, 36.15, -95.99, 6, "Radar", false, true, "sysop@bbs.example", false, "2026-02-01 00:01", "", false, false, 10, true, 7, 8).Result);
                    // Both map results go on one line, separated by a space.
                    Door.WriteLn("map " + RadarHelper.ConvertSixelMap(net, "O").Result + " " + RadarHelper.ConvertSixelMap(net, "Z").Result);
                    Door.Shutdown(0);
                    break;
                case "events":
                    Door.Startup();
                    // "no event" appears only if CheckEvents returns. After that the door waits
                    // for a key and exits with 0.
                    Door.CheckEvents();
                    Door.WriteLn("no event");
                    Door.ReadKey();
                    Door.Shutdown(0);
                    break;
            }
        }
        catch (Exception ex)
        {
            // Any exception ends here and the run exits with 100, including one from the hang-up
            // or time-up handlers. An exception that surfaces through .Result or Wait() arrives
            // wrapped in an AggregateException, so the printed text is that wrapper's message.
            Door.WriteLn("ended: " + ex.Message);
            Door.Shutdown(100);
        }
    }
}

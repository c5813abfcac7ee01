/*
 * Runs the door's interactive menu until the user presses Q, then shows a closing screen and shuts
 * the door down. ProgramLoop reads one key at a time through Door.TextboxReadKey and sends it to a
 * fetch or display method, passing true to each. Every view except the one on S is gated on shared
 * state: _latitude, _sixelSupport, _countryCode and _radarTileApi. Any exception ends the loop: it
 * is shown on screen, appended to ex.log, and the door is closed.
 */
using CysaLio;
// Uses Open Meteo for forecasts.

namespace wxdoor;

partial class Program
{ 
	/// <summary>
	/// Menu dispatcher; an unrecognised key falls through the switch and is ignored.
	/// </summary>
	private static async Task ProgramLoop()
	{
		try
		{
			// Ch is only reassigned when a key is read, so a null read leaves the previous key in
			// place; that key cannot be 'Q', because 'Q' would already have ended the loop.
			char Ch = new char();
			do
			{
				char? MyChar = Door.TextboxReadKey(true);
				if (MyChar != null)
				{
					// Upper-casing lets lower-case letters match the cases below; symbols and
					// digits are unchanged.
					Ch = Char.ToUpper((char)MyChar);
					switch (Ch)
					{
						case 'C':
							// While _latitude is exactly 0, this key and every other gated key do
							// nothing.
							if (_latitude != 0)
							    await GetCurrentConditions(true);
							break;
						case 'S':
							// S is the only key that runs no matter what _latitude holds.
							await GetZipCity("");
							break;
						case 'F':
							if (_latitude != 0)
								await GetSevenDayForecast(true);
							break;
						case 'X':
							// The extended forecast also needs _countryCode to be exactly "US".
							if (_latitude != 0 && _countryCode == "US")
								await GetExtendedForecast(true);
							break;
						case 'A':
							if (_latitude != 0)
								await PrecipAmtSevenDay(true);
							break;
						case 'B':
							// Each sixel map key passes its own character as a one-character
							// string to GetSixelMap, and only when _sixelSupport is set.
							if (_latitude != 0 && _sixelSupport)
								await GetSixelMap("B", true);
							break;
						case 'G':
							if (_latitude != 0 && _sixelSupport)
								await GetSixelMap("G", true);
							break;
						case 'H':
							if (_latitude != 0 && _sixelSupport)
								await GetSixelMap("H", true);
							break;
						case 'J':
							if (_latitude != 0 && _sixelSupport)
								await GetSixelMap("J", true);
							break;
						case 'K':
							if (_latitude != 0 && _sixelSupport)
								await GetSixelMap("K", true);
							break;
						case 'L':
							// _radarTileApi picks which radar method L, Z and W call: "V" calls
							// GetRadar and "R" calls GetRainbowAiRadar, each with its own numeric
							// arguments. Any other value makes the key do nothing.
							if (_radarTileApi.Equals("V") && _latitude != 0)
								await GetRadar(4, 1, "Radar", true);
							if (_radarTileApi.Equals("R") && _latitude != 0)
							    await GetRainbowAiRadar(9, 5, "Radar", true);
							break;
						case 'N':
							if (_latitude != 0 && _sixelSupport)
								await GetSixelMap("N", true);
							break;
						case 'O':
							if (_latitude != 0 && _sixelSupport)
								await GetSixelMap("O", true);
							break;
						case 'R':
							if (_latitude != 0 && _sixelSupport)
								await GetSixelMap("R", true);
							break;
						case 'U':
							if (_latitude != 0 && _sixelSupport)
								await GetSixelMap("U", true);
							break;
						case 'Y':
							if (_latitude != 0 && _sixelSupport)
								await GetSixelMap("Y", true);
							break;
						case 'Z':
							if (_radarTileApi.Equals("V") && _latitude != 0)
								await GetRadar(4, 5, "Zoom", true);
							if (_radarTileApi.Equals("R") && _latitude != 0)
							    await GetRainbowAiRadar(11, 7, "Zoom", true);
							break;
						case 'W':
							if (_radarTileApi.Equals("V") && _latitude != 0)
								await GetRadar(3, 1, "Wide", true);
							if (_radarTileApi.Equals("R") && _latitude != 0)
							    await GetRainbowAiRadar(6, 2, "Wide", true);
							break;
						case 'I':
							if (_latitude != 0 && _sixelSupport)
								await GetSixelMap("I", true);
							break;
						case 'M':
							if (_latitude != 0 && _sixelSupport)
								await GetSixelMap("M", true);
							break;
						case 'D':
							if (_latitude != 0 && _sixelSupport)
								await GetSixelMap("D", true);
							break;
						case '@':
							if (_latitude != 0 && _sixelSupport)
								await GetSixelMap("@", true);
							break;
						case '#':
							if (_latitude != 0 && _sixelSupport)
								await GetSixelMap("#", true);
							break;
						case '$':
							if (_latitude != 0 && _sixelSupport)
								await GetSixelMap("$", true);
							break;
						case '%':
							if (_latitude != 0 && _sixelSupport)
								await GetSixelMap("%", true);
							break;
						case '^':
							if (_latitude != 0 && _sixelSupport)
								await GetSixelMap("^", true);
							break;
						case '&':
							if (_latitude != 0 && _sixelSupport)
								await GetSixelMap("&", true);
							break;
						case '*':
							if (_latitude != 0 && _sixelSupport)
								await GetSixelMap("*", true);
							break;
						case '[':
							if (_latitude != 0 && _sixelSupport)
								await GetSixelMap("[", true);
							break;
						case ']':
							if (_latitude != 0 && _sixelSupport)
								await GetSixelMap("]", true);
							break;
						case '~':
							if (_latitude != 0 && _sixelSupport)
								await GetSixelMap("~", true);
							break;
						case '<':
							if (_latitude != 0 && _sixelSupport)
								await GetSixelMap("<", true);
							break;
						case '>':
							if (_latitude != 0 && _sixelSupport)
								await GetSixelMap(">", true);
							break;
						case '?':
							if (_latitude != 0 && _sixelSupport)
								await GetSixelMap("?", true);
							break;
						case '=':
							if (_latitude != 0 && _sixelSupport)
								await GetSixelMap("=", true); 
							break;
						case '-':
							// pageOne is set even when _latitude is 0; only the redraw with
							// ShowMainAns or ShowMainAnsSixel is skipped.
							pageOne = true;
							if (_latitude != 0)
								ShowMainAns(false);
							break;
						case '+':
							pageOne = false;
							if (_latitude != 0)
								ShowMainAnsSixel(false);
							break;
						case 'P':
							if (_latitude != 0)
								await GetHourlyForecast("P", 1, true);
							break;
						case 'T':
							if (_latitude != 0)
								await GetHourlyForecast("T", 1, true);
							break;
						case '1':
							// Keys 1 to 4 are the sixel radar views. They follow the same "V" or
							// "R" choice as the text radar keys, and also require _sixelSupport.
							if (_radarTileApi.Equals("V") && _latitude != 0 && _sixelSupport)
								await GetSixelRadar(9, 9, "Zoom", true);
							if (_radarTileApi.Equals("R") && _latitude != 0 && _sixelSupport)
							    await GetRainbowAiSixelRadar(9, 10, "Zoom", true);
							break;
						case '2':
							if (_radarTileApi.Equals("V") && _latitude != 0 && _sixelSupport)
								await GetSixelRadar(6, 6, "Radar", true);
							if (_radarTileApi.Equals("R") && _latitude != 0 && _sixelSupport)
							    await GetRainbowAiSixelRadar(6, 7, "Radar", true);
							break;
						case '3':
							if (_radarTileApi.Equals("V") && _latitude != 0 && _sixelSupport)
								await GetSixelRadar(4, 4, "Wide", true);
							if (_radarTileApi.Equals("R") && _latitude != 0 && _sixelSupport)
							    await GetRainbowAiSixelRadar(4, 5, "Wide", true);
							break;
						case '4':
							if (_radarTileApi.Equals("V") && _latitude != 0 && _sixelSupport)
								await GetSixelRadar(2, 2, "Ultra", true);
							if (_radarTileApi.Equals("R") && _latitude != 0 && _sixelSupport)
							    await GetRainbowAiSixelRadar(2, 3, "Ultra", true);
							break;
						case '5':
							if (_latitude != 0 && _sixelSupport)
								await GetSixelMap("5", true);
							break;
						case '6':
							if (_latitude != 0 && _sixelSupport)
								await GetSixelMap("6", true);
							break;
						case '7':
							if (_latitude != 0 && _sixelSupport)
								await GetSixelMap("7", true);
							break;
						case '8':
							if (_latitude != 0 && _sixelSupport)
								await GetSixelMap("8", true);
							break;
						case '9':
							if (_latitude != 0 && _sixelSupport)
								await GetSixelMap("9", true);
							break;
						// '!' and 'V' share one case, and both need a US location.
						case '!':
						case 'V':
							if (_latitude != 0 && _countryCode == "US")
								await ShowAlerts(true);
							break;
					}
				}

			} while (Ch != 'Q');

			// Reached only after 'Q'.
			ExitDoor();

		}
		catch (Exception ex)
		{
			// Writes the message at column 1, row 23, in colour 12, then logs the full exception
			// text with its stack trace.
			Door.Msg(1, 23, "Program Error: " + ex.Message, 12, 0);
			File.AppendAllText("ex.log", ex.ToString() + Environment.NewLine);
			CloseDoor(100);
		}
		finally
		{
			// The finally block runs on every exit from the try, so CloseDoor(0) runs after
			// ExitDoor has already called CloseDoor(0), and after the catch has called
			// CloseDoor(100).
			CloseDoor(0);
		}
	}
	
	/// <summary>
	/// Shows the credits screen unless _skipPromoScreens is set, then closes the door with code 0
	/// in either case.
	/// </summary>
	private static void ExitDoor()
	{
		if (!_skipPromoScreens)
		{
			Door.TextBackground(Door.Black);
			Door.ClrScr();

			Door.TextColor(Door.White);
			Door.GotoXY(32, 3);
			Door.Write("AI-WX Weather");
			Door.TextColor(Door.Yellow);
			Door.GotoXY(30, 5);
			Door.Write("Greyfield Games");
			Door.GotoXY(31, 7);
			Door.TextColor(Door.LightGray);
			Door.Write("bbs-host.example");
	
			// _isRegistered picks exactly one of the two status lines, each drawn at its own
			// column on row 9.
			if (_isRegistered)
			{
				Door.GotoXY(16, 9);
				Door.TextColor(Door.LightGray);
				// The embedded ANSI sequence sets bright yellow for the text after it, so _bbsName
				// stands out from the light gray label.
				Door.Write("This door is registered to: \u001B[33;1m" + _bbsName);
			}

			if (!_isRegistered)
			{
				Door.GotoXY(24, 9);
				Door.TextColor(Door.LightGray);
				Door.Write("This door is \u001B[33;1mUNREGISTERED");
			}
	
			Door.GotoXY(32, 11);
			Door.TextColor(Door.DarkGray);
			Door.Write("Credits...");
	
			Door.GotoXY(5, 12);
			Door.TextColor(Door.DarkGray);
			Door.Write("open-meteo.com, openstreetmap.com, rainviewer.com, bigdatacloud.com");
			Door.GotoXY(26, 13);
			Door.TextColor(Door.DarkGray);
			Door.Write("weather.com, rainbow.ai");
			// Waits on Door.More before closing, so the credits stay visible until the user goes
			// on.
			Door.More();
		}
		
		CloseDoor(0);
	}
}

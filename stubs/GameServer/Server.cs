// Stand-in for the game's servers (game backend): version check, save data by access token, receipt check, more-games lists,
// images and install confirmation, answered on 127.0.0.1 as the game's requests reach it through Host.ServerUrl.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading;

namespace GameServer
{
	public class Response
	{
		public int Status;
		public string ContentType;
		public byte[] Body;

		public static Response Json(int status, JsonNode json)
		{
			return new Response { Status = status, ContentType = "application/json", Body = Encoding.UTF8.GetBytes(json.ToJsonString()) };
		}
	}

	public class Server
	{
		// The version check: a version at least MinVersion may be played; LatestVersion is the newest in the store.
		public string MinVersion = "1.0.0";
		public string LatestVersion = "1.6.1";

		// Receipts the store would confirm, each with whether it pays for the premium package (true) or for rubies. The stand-in
		// cannot ask a store, so it refuses every other one; only a test's own call adds one (the program never does).
		public readonly Dictionary<string, bool> PaidReceipts = new Dictionary<string, bool>();

		// Each player's save data (the game's SaveDataJson keys) by access token.
		public readonly Dictionary<string, JsonObject> Players = new Dictionary<string, JsonObject>();

		readonly string dataFile;
		HttpListener listener;
		Thread thread;

		// Tokens the sign-in stand-in hands out; anything else is unknown.
		static readonly Regex PlayerToken = new Regex("^standin-token-[0-9a-f]{32}$");

		// A 1 x 1 PNG for every icon and image.
		static readonly byte[] Png = Convert.FromBase64String(
			"iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8BQDwAEhQGAhKmMIQAAAABJRU5ErkJggg==");

		// The more-games lists (MoreGameListJSONAtom rows) by request type. In-house ads name their place in link_text
		// ("gateopen", "stageclear") and the gate or stage in index.
		static readonly JsonObject Lists = JsonNode.Parse("""
			{
				"moregame": [
					{ "index": 1, "app_id": 901, "material_id": 1, "material_type": "img", "material_category": "moregame",
					  "material_link": "https://live.gamebackend.example/images/moregame-901.png", "link_text": "LANDSCAPE",
					  "link_url_aos": "https://play.google.com/store/apps/details?id=example.standin.puzzle",
					  "link_url_ios": "https://itunes.apple.com/app/id900000901", "thumbnail_url": "",
					  "icon_url": "https://live.gamebackend.example/images/icon-901.png", "data_type": 0, "image_name": "", "movie_name": "" },
					{ "index": 2, "app_id": 902, "material_id": 2, "material_type": "mov", "material_category": "moregame",
					  "material_link": "https://live.gamebackend.example/movies/moregame-902.mp4", "link_text": "PORTRAIT",
					  "link_url_aos": "https://play.google.com/store/apps/details?id=example.standin.runner",
					  "link_url_ios": "https://itunes.apple.com/app/id900000902",
					  "thumbnail_url": "https://live.gamebackend.example/images/thumbnail-902.png",
					  "icon_url": "https://live.gamebackend.example/images/icon-902.png", "data_type": 1, "image_name": "", "movie_name": "" }
				],
				"inhouseads": [
					{ "index": 3, "app_id": 901, "material_id": 3, "material_type": "img", "material_category": "inhouseads",
					  "material_link": "https://live.gamebackend.example/images/inhouseads-901.png", "link_text": "stageclear",
					  "link_url_aos": "https://play.google.com/store/apps/details?id=example.standin.puzzle",
					  "link_url_ios": "https://itunes.apple.com/app/id900000901", "thumbnail_url": "",
					  "icon_url": "https://live.gamebackend.example/images/icon-901.png", "data_type": 0, "image_name": "", "movie_name": "" },
					{ "index": 1000, "app_id": 902, "material_id": 4, "material_type": "mov", "material_category": "inhouseads",
					  "material_link": "https://live.gamebackend.example/movies/inhouseads-902.mp4", "link_text": "gateopen",
					  "link_url_aos": "https://play.google.com/store/apps/details?id=example.standin.runner",
					  "link_url_ios": "https://itunes.apple.com/app/id900000902",
					  "thumbnail_url": "https://live.gamebackend.example/images/thumbnail-902.png",
					  "icon_url": "https://live.gamebackend.example/images/icon-902.png", "data_type": 1, "image_name": "", "movie_name": "" }
				]
			}
			""").AsObject();

		// With a file, the players' data is read from it now and written to it after each change.
		public Server(string dataFile = null)
		{
			this.dataFile = dataFile;
			if (dataFile != null && File.Exists(dataFile))
			{
				foreach (KeyValuePair<string, JsonNode> player in JsonNode.Parse(File.ReadAllText(dataFile)).AsObject())
				{
					Players[player.Key] = player.Value.AsObject().DeepClone().AsObject();
				}
			}
		}

		public void Start(int port)
		{
			listener = new HttpListener();
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			listener.Start();
			thread = new Thread(Serve) { IsBackground = true };
			thread.Start();
		}

		public void Stop()
		{
			listener.Close();
			thread.Join();
		}

		void Serve()
		{
			while (true)
			{
				HttpListenerContext context;
				try
				{
					context = listener.GetContext();
				}
				catch (Exception)
				{
					return;   // stopped
				}
				try
				{
					HttpListenerRequest request = context.Request;
					string body = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
					string token = request.Headers["X-PMANG-TOKEN"] ?? "";
					Response response = Answer(request.HttpMethod, request.Url.AbsolutePath, Query(request.Url.Query), token, body);
					Console.WriteLine("[GameServer] " + request.HttpMethod + " " + request.Url.PathAndQuery + (token == "" ? "" : " token=" + token)
						+ (body == "" ? "" : " " + body) + " -> " + response.Status);
					context.Response.StatusCode = response.Status;
					context.Response.ContentType = response.ContentType;
					context.Response.ContentLength64 = response.Body.Length;
					context.Response.OutputStream.Write(response.Body, 0, response.Body.Length);
					context.Response.Close();
				}
				catch (Exception)
				{
					// The client went away, or the server was stopped while answering.
					if (!listener.IsListening)
					{
						return;
					}
				}
			}
		}

		Response Answer(string method, string path, Dictionary<string, string> query, string token, string body)
		{
			if (method == "GET" && path == "/appversion")
			{
				if (!Version.TryParse(query.GetValueOrDefault("version"), out Version version))
				{
					return Error(400, "no version");
				}
				return Response.Json(200, new JsonObject { ["accepted"] = version >= Version.Parse(MinVersion), ["latestVersion"] = LatestVersion });
			}
			if (method == "GET" && path.EndsWith("-moregame"))
			{
				string type = query.GetValueOrDefault("type");
				if (type == "install")
				{
					return Response.Json(200, new JsonObject());
				}
				return Lists.ContainsKey(type ?? "") ? Response.Json(200, new JsonObject { ["content_list"] = Lists[type].DeepClone() }) : Error(404, "unknown list");
			}
			if (method == "GET" && path.EndsWith(".png"))
			{
				return new Response { Status = 200, ContentType = "image/png", Body = Png };
			}
			if (!path.EndsWith("-gamedata") && !path.EndsWith("-receipt"))
			{
				return Error(404, "not found");
			}
			if (!PlayerToken.IsMatch(token))
			{
				return Error(401, "unknown access token");
			}
			if (!Players.TryGetValue(token, out JsonObject data))
			{
				data = Players[token] = new JsonObject();
			}
			if (method == "GET" && path.EndsWith("-gamedata"))
			{
				return Response.Json(200, data);
			}
			if (method != "POST")
			{
				return Error(405, "method not allowed");
			}
			JsonObject sent;
			try
			{
				sent = JsonNode.Parse(body).AsObject();
			}
			catch (Exception)
			{
				return Error(400, "not a JSON object");
			}
			if (path.EndsWith("-gamedata"))
			{
				// The keys present replace the stored ones, but the spots sent are merged into the stored list; the premium flag
				// comes only from a receipt check.
				foreach (KeyValuePair<string, JsonNode> pair in sent.Where(p => p.Key != "premiumPackageBuy"))
				{
					if (pair.Key == "openSpotList" && data[pair.Key] is JsonArray stored && pair.Value is JsonArray spots)
					{
						MergeSpots(stored, spots);
					}
					else
					{
						data[pair.Key] = pair.Value?.DeepClone();
					}
				}
			}
			else
			{
				if (!PaidReceipts.TryGetValue(sent["premiumPackageReceipt"]?.ToString() ?? "", out bool premium))
				{
					return Error(403, "receipt refused");
				}
				if (premium)
				{
					data["premiumPackageBuy"] = true;
				}
			}
			Save();
			return Response.Json(200, data);
		}

		// A spot not yet stored is added; a stored one keeps the higher stars and the higher score; spots not sent stay.
		static void MergeSpots(JsonArray stored, JsonArray sent)
		{
			foreach (JsonNode spot in sent)
			{
				JsonNode old = stored.FirstOrDefault(s => (int)s["spotIndex"] == (int)spot["spotIndex"]);
				if (old == null)
				{
					stored.Add(spot.DeepClone());
					continue;
				}
				old["gainedStar"] = Math.Max((int)old["gainedStar"], (int)spot["gainedStar"]);
				old["score"] = Math.Max((int)old["score"], (int)spot["score"]);
			}
		}

		static Response Error(int status, string message)
		{
			return Response.Json(status, new JsonObject { ["error"] = message });
		}

		// The raw query string ("" or "?a=1&b=2") as name -> value.
		static Dictionary<string, string> Query(string query)
		{
			var result = new Dictionary<string, string>();
			foreach (string part in query.TrimStart('?').Split('&', StringSplitOptions.RemoveEmptyEntries))
			{
				string[] pair = part.Split('=', 2);
				result[Uri.UnescapeDataString(pair[0])] = pair.Length > 1 ? Uri.UnescapeDataString(pair[1]) : "";
			}
			return result;
		}

		void Save()
		{
			if (dataFile != null)
			{
				var all = new JsonObject();
				foreach (KeyValuePair<string, JsonObject> player in Players)
				{
					all[player.Key] = player.Value.DeepClone();
				}
				File.WriteAllText(dataFile, all.ToJsonString());
			}
		}
	}
}

// Stand-in for the game's server (PHP pages over MySQL): not the real server.
// Usage: GameServer <port> <password> [follower names...]
// Serves http://127.0.0.1:<port>/ until killed:
//   POST singeki/app/database/database.php  p=<password>&s=<SQL>  -> rows joined by <BR>, columns by ",";
//        empty when no rows; <ERROR> on a wrong password, <ERROR><message> on an SQL error.
//   POST twitter/isFollowing.php  name=<name>  -> true if name is one of the follower names, else false.
// The SQL runs on SQLite in memory; the tables of schema.sql live in the database attached as melvolor_ranking.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Microsoft.Data.Sqlite;

public static class Server {
	static SqliteConnection keeper;
	static SqliteConnection db;
	static string password;
	static string[] followers;
	// What the running server serves: http://127.0.0.1:<port>/
	public static string Address;

	// Port 0 takes a free loopback port (in-process callers).
	public static HttpListener Start(int port, string password, string[] followers) {
		if (port == 0) {
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
		}
		Address = "http://127.0.0.1:" + port + "/";
		Server.password = password;
		Server.followers = followers;
		// The ranking database is a shared in-memory one: created here from schema.sql, kept alive by keeper.
		string name = "ranking_" + Guid.NewGuid().ToString("N");
		keeper = new SqliteConnection("Data Source=" + name + ";Mode=Memory;Cache=Shared");
		keeper.Open();
		Run(keeper, File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "schema.sql")), null);
		db = new SqliteConnection("Data Source=file::memory:;Pooling=False"); // a file: name lets ATTACH take the URI below; unpooled, so each start attaches anew
		db.Open();
		Run(db, "ATTACH DATABASE $file AS melvolor_ranking", "file:" + name + "?mode=memory&cache=shared");

		HttpListener listener = new HttpListener();
		listener.Prefixes.Add(Address);
		listener.Start();
		new Thread(() => {
			while (true) {
				HttpListenerContext c;
				try { c = listener.GetContext(); } catch (Exception) { return; }
				string body = new StreamReader(c.Request.InputStream, Encoding.UTF8).ReadToEnd();
				string answer = Handle(c.Request.Url.AbsolutePath, body);
				if (answer == null) c.Response.StatusCode = 404;
				byte[] bytes = Encoding.UTF8.GetBytes(answer ?? string.Empty);
				c.Response.ContentType = "text/html; charset=utf-8";
				c.Response.OutputStream.Write(bytes, 0, bytes.Length);
				c.Response.Close();
			}
		}) { IsBackground = true }.Start();
		return listener;
	}

	static void Run(SqliteConnection connection, string sql, string file) {
		SqliteCommand command = connection.CreateCommand();
		command.CommandText = sql;
		if (file != null) command.Parameters.AddWithValue("$file", file);
		command.ExecuteNonQuery();
	}

	// path: the request path, with or without the leading "/"; body: the form-urlencoded POST body.
	// Returns the answer, or null for an unknown path.
	public static string Handle(string path, string body) {
		Dictionary<string, string> form = new Dictionary<string, string>();
		foreach (string pair in body.Split('&')) {
			int i = pair.IndexOf('=');
			if (i > 0) form[WebUtility.UrlDecode(pair.Substring(0, i))] = WebUtility.UrlDecode(pair.Substring(i + 1));
		}
		form.TryGetValue("p", out string p);
		form.TryGetValue("s", out string s);
		form.TryGetValue("name", out string name);
		path = path.TrimStart('/');
		if (path == "twitter/isFollowing.php") {
			bool following = name != null && Array.IndexOf(followers, name) >= 0;
			Console.WriteLine(path + " " + name + " -> " + (following ? "true" : "false"));
			return following ? "true" : "false";
		}
		if (path != "singeki/app/database/database.php") {
			Console.WriteLine(path + " -> not found");
			return null;
		}
		if (p != password || s == null) {
			Console.WriteLine(path + " wrong password -> <ERROR>");
			return "<ERROR>";
		}
		List<string> rows;
		try {
			rows = Rows(s);
		} catch (SqliteException e) {
			Console.WriteLine(path + " " + s + " -> <ERROR>" + e.Message);
			return "<ERROR>" + e.Message;
		}
		Console.WriteLine(path + " " + s + " -> " + rows.Count + " rows");
		return string.Join("<BR>", rows);
	}

	// Runs sql on the database with values bound to $0, $1...: rows joined by <BR>, columns by ",".
	// The way in for in-process callers that seed or read the rows.
	public static string Query(string sql, params object[] values) {
		return string.Join("<BR>", Rows(sql, values));
	}

	static List<string> Rows(string sql, params object[] values) {
		List<string> rows = new List<string>();
		lock (db) {
			SqliteCommand command = db.CreateCommand();
			command.CommandText = sql;
			for (int i = 0; i < values.Length; i++) command.Parameters.AddWithValue("$" + i, values[i]);
			using (SqliteDataReader reader = command.ExecuteReader()) {
				while (reader.Read()) {
					string[] columns = new string[reader.FieldCount];
					for (int i = 0; i < columns.Length; i++) columns[i] = Convert.ToString(reader.GetValue(i), CultureInfo.InvariantCulture);
					rows.Add(string.Join(",", columns));
				}
			}
		}
		return rows;
	}
}

public static class Program {
	public static void Main(string[] args) {
		string[] followers = new string[Math.Max(0, args.Length - 2)];
		Array.Copy(args, 2, followers, 0, followers.Length);
		Server.Start(int.Parse(args[0]), args[1], followers);
		Console.WriteLine("Listening on " + Server.Address);
		Thread.Sleep(Timeout.Infinite);
	}
}

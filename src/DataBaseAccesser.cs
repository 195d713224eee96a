/*
 * Sends blocking HTTP POSTs to a fixed server and turns the text reply into rows. request is the
 * shared transport. http2dataSync uses it to send a SQL string with the stored password and splits
 * the reply on "<BR>" into records, which splitRecord can split on commas. isFollowing sends a
 * name to another endpoint and checks for a plain "true". Each call blocks the calling thread
 * until the whole response has been read.
 */
using UnityEngine;
using System.IO;
using System;

public class DataBaseAccesser : MonoBehaviour {

	public static string PASS = "YOUR_DB_PASSWORD";
	// server url
	public static string SERVER = "http://game-server.example/";
	// dbaccess
	public static string FILE = "singeki/app/database/database.php";
	// twitter
	public static string TWITTER = "twitter/isFollowing.php";

	//stringの作成
	public static string getUniqueString (int length) {
		string chars = string.Empty;
		for (int i = 0; i < length; i ++) {
			// Maps 0..61 onto digits, then upper case letters, then lower case letters. For
			// example, 0 gives 48 '0', 10 gives 58 and then 65 'A', and 61 gives 109, then 116,
			// then 122 'z'.
			int ir = UnityEngine.Random.Range (0, 62) + 48;
			if (ir > 57) ir = ir + 7;//「：〜＠」の文字
			if (ir > 90) ir = ir + 6;//「[〜`」の文字
			chars = chars + System.Convert.ToChar(ir);
		}
		return chars;
	}
	public static bool isFollowing(string twitterID) {
		// Only a body that is exactly "true" counts; any other reply gives false.
		return request (TWITTER, "name=" + Uri.EscapeDataString(twitterID)).Equals("true");
	}

	public static string[] http2dataSync(string sql) {
		// Only the SQL is URL-escaped; the whole body is later encoded as ASCII, so anything
		// non-ASCII has to be escaped before it reaches request.
		string postContent = "p=" + PASS + "&s=" + Uri.EscapeDataString(sql); // set POST data !

		string response = request (FILE, postContent);

		// A reply starting with "<ERROR>" becomes null and an empty body becomes an empty array,
		// so callers can tell a failure apart from a result with no rows.
		if(response.StartsWith("<ERROR>")) {
			return null;
		} else if (response.Equals (string.Empty)) {
			return new string[0];
		}
		
		// For example, "a,1<BR>b,2" yields {"a,1", "b,2"}; fields are not unquoted, so a comma
		// inside a value would split it.
		return (response.Split (new string[]{"<BR>"}, StringSplitOptions.None));
	}
	
	public static string[] splitRecord(string record) {
		return record.Split (new string[]{","}, StringSplitOptions.None);
	}

	//----- 汎用 --------------------------------------------
	public static string request(string filename, string postData)
	{
		//POSTデータを取得(ASCIIへ変換必須)
		byte[] bData = System.Text.Encoding.ASCII.GetBytes(postData);

		//リクエスト生成
		System.Net.WebRequest req = System.Net.WebRequest.Create(
			SERVER+filename);
		//POSTで送信する旨の宣言を行う
		req.Method = "POST";
		//POSTデータの種類を標準のURLエンコードに設定
		req.ContentType = "application/x-www-form-urlencoded";
		//送信するデータを取得する
		req.ContentLength = bData.Length;

		//リクエストストリームに送信するデータを書き込む
		System.IO.Stream reqStream = req.GetRequestStream();
		reqStream.Write(bData,0,bData.Length);
		reqStream.Close();

		//レスポンスを取得
		System.Net.WebResponse res = req.GetResponse();

		//接続済みのレスポンスから、レスポンスストリームを取得
		System.IO.Stream resStream = res.GetResponseStream();

		//レスポンスストリームがどんな文字コードで書かれているか指定してStreanReader取得
		//UTF-8のファイルならば"utf-8"と指定する。
		System.IO.StreamReader sr = new System.IO.StreamReader(resStream, System.Text.Encoding.GetEncoding("utf-8"));

		//レスポンスを読み取る
		string content = sr.ReadToEnd();
		// The raw reply is logged before it is returned.
		print (content);
		//レスポンスストリームを閉じる
		sr.Close();
		return content;
	}
}

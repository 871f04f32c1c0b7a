/*
 * Fetches the body of a URL over HTTP, either as raw bytes with up to three attempts or as UTF-8
 * text that carries a stored cookie. Both methods return null on failure instead of throwing.
 */
using System;
using System.Net;  
using System.IO;  

public class HTTPRequest {
	
	/// <summary>
	/// Holds the Set-Cookie header from the first getResponse reply. Once set, it is sent with
	/// every later getResponse call and is never replaced. getResponseBytes does not use it.
	/// </summary>
	private static string cookie = null;
	
	private static byte[] ReadFully(Stream stream) {
    byte[] buffer = new byte[32768];
    using (MemoryStream ms = new MemoryStream()) {
        // Copies the stream in 32768-byte chunks until Read returns zero. A 100000-byte body takes
        // reads of 32768, 32768, 32768 and 1696 bytes, and then a zero read ends the loop.
        while (true) {
            int read = stream.Read(buffer, 0, buffer.Length);
            if (read <= 0)
                return ms.ToArray();
            ms.Write(buffer, 0, read);
        }
    }
	}
	
	/**
	 * Atemptea obtener el contenido de la url indicada. Devuelve null si no lo consigue en 3 atemptos.
	 **/
	public static byte[] getResponseBytes(string url) {
		HttpWebRequest wreq = null;  
		HttpWebResponse wresp = null; 		
		// An exception or any status other than OK moves on to the next attempt. After the third
		// attempt, null is returned.
		for (int i=0; i<3; i++) {
			try{
				wreq = (HttpWebRequest)HttpWebRequest.Create(url);  
				wreq.MaximumAutomaticRedirections = 2;
				wreq.AllowAutoRedirect = true;
				wreq.KeepAlive = true;
				wresp = (HttpWebResponse)wreq.GetResponse();
				if(wresp.StatusCode == HttpStatusCode.OK){
					Stream mystream = wresp.GetResponseStream ();
					byte[] content = ReadFully(mystream);
					wresp.Close();
					return content;
				}
				wresp.Close();
				
			}catch(Exception){
				
			}
			try{
				wreq.Abort();
				wresp.Close();
			}catch(Exception){
				
			}
		}
		return null;
	}
	
	public static string getResponse(string url){	
		try{
			HttpWebRequest wreq = (HttpWebRequest)HttpWebRequest.Create(url);  
			wreq.Timeout = 20000;
			if (cookie != null){
				wreq.Headers.Add("Cookie: " + cookie);
			}
			HttpWebResponse wresp = (HttpWebResponse)wreq.GetResponse();
			if (cookie == null){
				cookie = wresp.GetResponseHeader("Set-Cookie");
			}
			Stream mystream = wresp.GetResponseStream ();
			StreamReader reader = new StreamReader ( mystream, System.Text.Encoding.UTF8 );    
			String strreturn = reader.ReadToEnd();  
			// Close and clean up the StreamReader  
			reader.Close();
			wresp.Close();
			return strreturn;			
		}catch(Exception){
		}
		return null;
	}
}

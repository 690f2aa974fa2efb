/*
 * Fetches a file over plain HTTP/1.1 on port 80 through a raw TCP socket and writes the body to
 * disk. Init must run first. DownloadAndSave then sends the request and reads the headers
 * synchronously. It hands the body to a coroutine that reads at most one chunk per frame. Results
 * go out through the events, and callers must call Dispose to close the stream, file and socket.
 */
using System;
using System.Collections;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

public class Downloader
{
	string url,savePath,fileName,completePath;
	uint contentLength;
	int received,read;
	
	NetworkStream networkStream;
	System.IO.FileStream fileStream;
	
	public event Action<float> OnProgress;
	public event Action<string,string> OnDone;
	public event Action OnError;
	public event Action OnErrorContinue;
	
	Socket client;
	
	public void Init(string url,string savePath,string fileName)
	{
		this.url = url;
		this.savePath = savePath;
		this.fileName = fileName;
		completePath = savePath + "/" + fileName;
	}
	
	void GetHostAndUri(string url,out string host,out string uri)
	{
		var startHostIdx = url.IndexOf("://")+3;
		var endHostIdx = url.IndexOf("/", startHostIdx);
		
		host = url.Substring(startHostIdx,endHostIdx-startHostIdx);
		uri = url.Substring(endHostIdx,url.Length-endHostIdx);
	}
	
	public void DownloadAndSave()
	{
		string host;
		string uri;
		GetHostAndUri(url,out host,out uri);
		
		var packet = "GET " + uri.Replace(" ","%20") + " HTTP/1.1\r\nHost: "+host+"\r\nUser-Agent: undefined\r\nConnection: close\r\n\r\n";
		Debug.Log(packet);
		client = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);	
		try
		{
			client.Connect(host, 80);
		}
		catch(SocketException e)
		{
			Disconnected();
			return;
		}
		
		if(!client.Connected)
		{
			Disconnected();
			return;
		}
		
		networkStream = new System.Net.Sockets.NetworkStream(client);
		
		byte[] stGet = System.Text.Encoding.Default.GetBytes(packet);
		networkStream.Write(stGet, 0, stGet.Length);
		var br = new BinaryReader(networkStream,System.Text.Encoding.Default);
		string header = String.Empty;

		string line;
		// Builds each header line up to its CR, then skips the LF. The loop stops at the empty
		// line that ends the headers, and ReadChar blocks until bytes arrive.
		do
		{
			line = String.Empty;
			char c = '\0';
			while((c = br.ReadChar())!='\r')
			{
				line += c;
			}
			c = br.ReadChar();
			header += line + "\r\n";
				
		} while(line.Length>0);

		Debug.Log(header);
		
		// The lookbehind captures only the digits, so "Content-Length: 1024" yields 1024. Without
		// the header the match is empty and Parse throws, which raises OnErrorContinue instead of
		// OnError.
		Regex contentLengthRegex = new Regex(@"(?<=Content-Length:\s)\d+",RegexOptions.IgnoreCase);
		try {
			contentLength = UInt32.Parse(contentLengthRegex.Match(header).Value);
		} catch (Exception e) {
			Debug.Log("NO CONTENT LENGTH HEADER");
			if(OnErrorContinue!=null)
			OnErrorContinue();
			return;
		}
		
		Directory.CreateDirectory(savePath);
		fileStream = new System.IO.FileStream(savePath + "/" + fileName,System.IO.FileMode.Create);
		
		// A zero-length body goes through Disconnected, so it raises OnError and never OnDone.
		if(contentLength==0)
			Disconnected();
		else
			Universe.Instance.StartCoroutine(DownloadAndSaveFile());
	}
	
	IEnumerator DownloadAndSaveFile()
	{
		Debug.Log("DOWNLOADING " + url);
		// Each pass is one frame. A frame with no data waiting still reports progress, e.g. 512 of
		// 1024 bytes gives 0.5.
		while(received<contentLength)
		{
			// A socket the server has closed polls readable with nothing left to read.
			if(!client.Connected || client.Poll(0, SelectMode.SelectRead) && !networkStream.DataAvailable)
			{
				Disconnected();
				yield break;
			}
			
			var buffer = new byte[256*1024];
			if(networkStream.DataAvailable)
			{
				read = networkStream.Read(buffer, 0, buffer.Length);
				received += read;
				fileStream.Write(buffer, 0, read);
			}
			if(OnProgress!=null)
				OnProgress(received/(float)contentLength);
			yield return null;
		}
		Debug.Log("DOWNLOAD DONE " + url);
		if(OnDone!=null)	
			OnDone(completePath,url);
	}
	
	public void Disconnected()
	{
		Debug.Log("DOWNLOAD ERROR " + url);
		if(OnError!=null)
		OnError();
	}
	
	/// <summary>
	/// Each field is set to null after closing, so a second call does nothing.
	/// </summary>
	public void Dispose()
	{
		if(networkStream!=null)
		{
			networkStream.Close();
			networkStream.Dispose();
			networkStream = null;
		}
		
		if(fileStream!=null)
		{
			fileStream.Flush();
			fileStream.Close();
			fileStream.Dispose();
			fileStream=null;
		}
		
		if(client!=null)
		{
			client.Close();
			client = null;
		}
	}
}

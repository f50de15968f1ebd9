// Stand-in for the AMPS content service (outside code): its Unity listener AmpsEventListener, and the Android bridge
// com.sellaria.ampsbridge.AmpsBridgeForUnity working over a server folder (manifest.txt) instead of the AMPS server.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

// Gets the bridge's messages (UnitySendMessage to its object) and raises the events.
public class AmpsEventListener : MonoBehaviour
{
	public static event Action checkForUpdateSucceedEvent;
	public static event Action checkForUpdateFailedEvent;
	public static event Action<int> downloadDidCompletePercentageEvent;
	public static event Action<string, string> downloadFileFinished;
	public static event Action downloadFileFailed;
	public static event Action globalDownloadDidFinishEvent;
	public static event Action downloadDidCancelEvent;

	void checkForUpdateDidSucceed(string message) { if (checkForUpdateSucceedEvent != null) checkForUpdateSucceedEvent(); }
	void checkForUpdateDidFail(string message) { if (checkForUpdateFailedEvent != null) checkForUpdateFailedEvent(); }
	void downloadDidCompletePercentage(string percent) { if (downloadDidCompletePercentageEvent != null) downloadDidCompletePercentageEvent(int.Parse(percent)); }

	// "name|path"
	void downloadFileDidFinish(string message)
	{
		int bar = message.IndexOf('|');
		if (downloadFileFinished != null) downloadFileFinished(message.Substring(0, bar), message.Substring(bar + 1));
	}

	void downloadFileDidFail(string name) { if (downloadFileFailed != null) downloadFileFailed(); }
	void globalDownloadDidFinish(string message) { if (globalDownloadDidFinishEvent != null) globalDownloadDidFinishEvent(); }
	void downloadDidCancel(string message) { if (downloadDidCancelEvent != null) downloadDidCancelEvent(); }
}

namespace com.sellaria.ampsbridge
{
	// The server folder holds manifest.txt, one file a line: name<TAB>version<TAB>path relative to the folder[<TAB>group],
	// where a group (e.g. LanguagePack_en) names several files at once; lines starting with # are comments.
	// Downloaded files go to persistentDataPath/amps/<path>; amps/downloaded.txt keeps path<TAB>version of each.
	[JavaClass("com.sellaria.ampsbridge.AmpsBridgeForUnity")]
	public sealed class AmpsBridgeForUnity
	{
		public static readonly AmpsBridgeForUnity instance = new AmpsBridgeForUnity();

		sealed class Entry { public string Name, Version, Path, Group; }

		string listener, server;
		readonly List<Entry> queue = new List<Entry>();
		int batch, total, done;
		bool running;

		static string Local { get { return Path.Combine(Application.persistentDataPath, "amps"); } }
		static string StateFile { get { return Path.Combine(Local, "downloaded.txt"); } }

		// server: a file:// URL or a folder; a relative folder is taken from the program's folder.
		public void AmpsManager_Init(string objectName, bool logsEnabled, string server, string game, string quality, string apiVersion, string platform, string resolution, string version)
		{
			listener = objectName;
			this.server = Path.Combine(AppContext.BaseDirectory, server.StartsWith("file:") ? new Uri(server).LocalPath : server);
			queue.Clear();
			batch++;
			running = false;
			if (logsEnabled) Console.WriteLine("[AMPS] server " + this.server);
		}

		// Succeeds when the server has files newer than those downloaded. A missing server folder never answers.
		public void AmpsManager_CheckForUpdates(bool isSkippingCheckForUpdate)
		{
			if (!Directory.Exists(server)) return;
			Answer(Newer().Count > 0 ? "checkForUpdateDidSucceed" : "checkForUpdateDidFail", "");
		}

		public void AmpsManager_DownloadFiles()
		{
			Queue(Newer());
		}

		// The newer files of that name or group; true if there are any.
		public bool AmpsManager_DownloadFile(string name)
		{
			List<Entry> files = Newer().Where(e => e.Name == name || e.Group == name).ToList();
			if (files.Count > 0) Queue(files);
			return files.Count > 0;
		}

		public void AmpsManager_StopAllDownloads()
		{
			if (!running) return;
			queue.Clear();
			batch++;
			running = false;
			Answer("downloadDidCancel", "");
		}

		void Answer(string method, string message)
		{
			StandIn.UnitySendMessage(listener, method, message);
		}

		List<Entry> Newer()
		{
			string manifest = Path.Combine(server, "manifest.txt");
			Dictionary<string, string> had = new Dictionary<string, string>();
			if (File.Exists(StateFile))
				foreach (string[] f in File.ReadAllLines(StateFile).Select(l => l.Split('\t'))) had[f[0]] = f[1];
			return (File.Exists(manifest) ? File.ReadAllLines(manifest) : new string[0])
				.Where(l => l.Trim().Length > 0 && !l.StartsWith("#")).Select(l => l.Split('\t'))
				.Select(f => new Entry { Name = f[0], Version = f[1], Path = f[2], Group = f.Length > 3 ? f[3] : null })
				.Where(e => !had.TryGetValue(e.Path, out string v) || v != e.Version).ToList();
		}

		void Queue(List<Entry> files)
		{
			foreach (Entry e in files)
				if (!queue.Any(q => q.Path == e.Path)) { queue.Add(e); total++; }
			if (running) return;
			running = true;
			int b = batch;
			NativeSide.Later(() => Step(b));
		}

		// One file a frame; after the last one, the global finish.
		void Step(int b)
		{
			if (b != batch) return;
			if (queue.Count > 0)
			{
				Entry e = queue[0];
				queue.RemoveAt(0);
				done++;
				string to = Path.Combine(Local, e.Path);
				try
				{
					Directory.CreateDirectory(Path.GetDirectoryName(to));
					File.Copy(Path.Combine(server, e.Path), to, true);
					File.AppendAllText(StateFile, e.Path + "\t" + e.Version + "\n");
					Answer("downloadFileDidFinish", e.Name + "|" + to);
				}
				catch (IOException x)
				{
					Console.WriteLine("[AMPS] " + e.Name + ": " + x.Message);
					Answer("downloadFileDidFail", e.Name);
				}
			}
			Answer("downloadDidCompletePercentage", (total == 0 ? 100 : done * 100 / total).ToString());
			if (queue.Count > 0) { NativeSide.Later(() => Step(b)); return; }
			running = false;
			total = done = 0;
			Answer("globalDownloadDidFinish", "");
		}
	}
}

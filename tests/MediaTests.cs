/*
 * Tests question illustrations, the screenshot viewer and the image cache, serving a 3x2 JPEG from
 * a local HttpListener so downloads never leave the machine. Illustrate points every easy Culture
 * question at one URL with a credit. A series is then started, and the tests check the shown
 * sprite, the credit label and the cache. The server's status, Location and Expires headers change
 * from case to case to show which responses give the picture and which give the default texture.
 * The server counts requests, so a test can tell a cached read from a new download.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MediaTests
{
	/// <summary>
	/// The credit link. It is only opened through the credit label and is never fetched.
	/// </summary>
	const string Source = "http://127.0.0.1/source";

	[Fact]
	public void IllustrationIsDownloadedWithItsCreditCachedAndItsCreditOpensTheSource()
	{
		Play.Start();
		using (ImageServer server = new ImageServer(200, null, 0))
		{
			// Has to run before the series starts so the series loads the edited rows.
			Illustrate(server.Url);
			Assert.Contains("ImageSource: Source image Flickr : Bob", Play.StartSeries("TabEasy", "Culture"));
			// A width of 3 proves the served picture is shown and not the default art.
			Assert.Equal(3, Play.Get<Image>("Illustration").sprite.texture.width);
			Assert.True(ImageCacheManager.Instance.isUrlInCache(server.Url));
			Play.Do(Play.Answers()[0].name);
			Assert.Contains("ImageSource: Source image Flickr : Bob", Play.Do("ButtonNext"));
			Assert.Equal(3, Play.Get<Image>("Illustration").sprite.texture.width);
			// The second question shares the URL and is read from the cache, so the server sees
			// one request.
			Assert.Equal(1, server.Hits);
			string said = Play.Do("ImageSource");
			Assert.Contains("* plays menu\n* opens URL " + Source, said);
			// With sound off, the credit opens its URL without the click sound report.
			SoundManager.Instance.pref_sound.val = false;
			Assert.StartsWith("* opens URL " + Source, Play.Do("ImageSource"));
			// a download that ends after the next question, which has no image, is dropped
			QuizzOnePlayer qp = MainManager.Instance.quizzOnePlayer;
			// The "?late" query makes a URL that is not cached, so it forces a real download; the
			// server answers every path the same way. Loading an empty image right away stands for
			// the next question, and a second later the default texture must still be shown.
			qp.loadImage(server.Url + "?late", "Bob", Source);
			qp.loadImage("", "", "");
			Play.Do("wait 1");
			Assert.Same(qp.defaultTexture, Play.Get<Image>("Illustration").sprite.texture);
		}
	}

	// url: "" (none), "closed" (a closed port) or "served"; expires: days from now, 0 for none, or
	// the header's own text.
	[Theory]
	[InlineData("", 200, null, 0, false)]
	[InlineData("closed", 200, null, 0, false)]
	[InlineData("served", 302, "http://127.0.0.1/photo_unavailable.png", 0, false)]
	[InlineData("served", 302, "http://127.0.0.1/photos/elsewhere.jpg", 0, true)]
	[InlineData("served", 200, null, -2, false)]
	[InlineData("served", 200, null, 30, true)]
	[InlineData("served", 200, null, "0", false)]
	public void IllustrationHeadersChooseTheImageOrTheDefaultArt(string url, int status, string location, object expires, bool shown)
	{
		Play.Start();
		// A 302 to photo_unavailable.png counts as no image, while a 302 elsewhere still shows
		// one. An Expires two days in the past or the literal "0" rejects the image, and 30 days
		// ahead accepts it.
		using (ImageServer server = new ImageServer(status, location, expires))
		{
			// FreePort returns a port it has just released, so nothing listens there and the
			// request fails to connect.
			url = url == "served" ? server.Url : url == "closed" ? "http://127.0.0.1:" + FreePort() + "/pic.jpg" : url;
			Illustrate(url);
			string said = Play.StartSeries("TabEasy", "Culture");
			// One flag decides the credit label, the texture and the cache entry together.
			Assert.Equal(shown, said.Contains("ImageSource: Source image Flickr : Bob"));
			Assert.Equal(shown, Play.Get<Image>("Illustration").sprite.texture != MainManager.Instance.quizzOnePlayer.defaultTexture);
			Assert.Equal(shown, ImageCacheManager.Instance.isUrlInCache(url));
		}
	}

	[Theory]
	[InlineData("ButtonPicture")]
	[InlineData("ButtonGJPicture")]
	[InlineData("ButtonSharePicture")]
	public void ScreenshotIsShownZoomedThenShrunkAndClosedByBackOrItsButton(string button)
	{
		Play.Start();
		// The share picture button sits on the stats screen and the other two in a series. The
		// good-job button also needs the series played to its end.
		if (button == "ButtonSharePicture")
			Play.Do("ButtonPlay", "ButtonStats");
		else
			Play.StartSeries("TabEasy", "Culture");
		if (button == "ButtonGJPicture")
			Play.PlaySeries();
		Assert.Contains("LabelFakeShare: Capture d'écran", Play.Do(button));
		Image screen = Play.Get<Image>("FakeShareScreen");
		// The screenshot is captured at the full screen width.
		Assert.Equal(Screen.width, screen.sprite.texture.width);
		Vector3 rest = screen.transform.localScale;
		// Each tap toggles between a 10x zoom and the resting scale.
		Play.Do("FakeShareScreen");
		Assert.Equal(new Vector3(10, 10, 10), screen.transform.localScale);
		Play.Do("FakeShareScreen");
		Assert.Equal(rest, screen.transform.localScale);
		// Back while zoomed only restores the scale and leaves the viewer open. The second back
		// closes it.
		Play.Do("FakeShareScreen");
		Assert.Contains("LabelFakeShare", Play.Do("back"));
		Assert.Equal(rest, screen.transform.localScale);
		Assert.DoesNotContain("LabelFakeShare", Play.Do("back"));
		if (button != "ButtonSharePicture")
		{
			Play.Do(button);
			Assert.DoesNotContain("LabelFakeShare", Play.Do("ButtonCloseShare"));
		}
	}

	[Fact]
	public void ImageCacheSavesUnderTheUrlNameAndReadsBackOrMisses()
	{
		string data = Play.Start();
		ImageCacheManager cache = ImageCacheManager.Instance;
		string url = "http://127.0.0.1/A/b.png?x=1";
		Assert.Empty(cache.getImageCache(url, null, null));
		cache.saveImageCache(url, new byte[] { 1, 2, 3 });
		Assert.True(File.Exists(Path.Combine(data, "imgcache", "http127001abpngx1")));
		Assert.Equal(new byte[] { 1, 2, 3 }, cache.getImageCache(url, null, null));
		// An empty byte array leaves no cache entry.
		cache.saveImageCache("http://127.0.0.1/empty", new byte[0]);
		Assert.False(cache.isUrlInCache("http://127.0.0.1/empty"));
	}

	// Gives the easy Culture questions that image, by Bob, from Source.
	static void Illustrate(string url)
	{
		foreach (DBQuizz q in DBManager.Instance.getQuizzFullList<DBQuizz>())
			if (q.CategoryID == 3 && q.QuizzLevel == 1)
			{
				q.ImgURL = url;
				q.AuthorName = "Bob";
				q.ImgSourceURL = Source;
				DBManager.Instance.updateDBQuizz(q);
			}
	}

	static int FreePort()
	{
		// Port 0 lets the system pick a free port, which is read back and released for the caller.
		TcpListener l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return port;
	}

	// Serves a 3x2 picture on 127.0.0.1 with that status, Location and Expires; counts the requests.
	sealed class ImageServer : IDisposable
	{
		readonly HttpListener listener = new HttpListener();
		public readonly string Url;
		/// <summary>
		/// Written from the server task and read from the test thread, so it is increased with
		/// Interlocked.
		/// </summary>
		public int Hits;

		public ImageServer(int status, string location, object expires)
		{
			int port = FreePort();
			Url = "http://127.0.0.1:" + port + "/pic.jpg";
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			listener.Start();
			byte[] pic = new Texture2D(3, 2).EncodeToJPG();
			Task.Run(() =>
			{
				while (true)
				{
					HttpListenerContext c;
					// GetContext throws once Dispose closes the listener, and that ends the loop
					// and the task.
					try { c = listener.GetContext(); }
					catch (Exception) { return; }
					Interlocked.Increment(ref Hits);
					c.Response.StatusCode = status;
					if (location != null)
						c.Response.RedirectLocation = location;
					// A string is sent verbatim, a non-zero int is that many days from now in RFC
					// 1123 format ("R"), and 0 sends no Expires header.
					if (expires is string text)
						c.Response.AddHeader("Expires", text);
					else if ((int)expires != 0)
						c.Response.AddHeader("Expires", DateTime.UtcNow.AddDays((int)expires).ToString("R"));
					// The picture is sent as the body for every status, redirects included.
					c.Response.OutputStream.Write(pic, 0, pic.Length);
					c.Response.Close();
				}
			});
		}

		public void Dispose() { listener.Close(); }
	}
}

/*
 * Tests the photobooth reached from the Mash Lab; Open taps the picture button and waits for the
 * screen. The tests retake pictures until the picture achievement completes, then save one and
 * check the PNG file and the camera roll. They also check that retakes change the pose or head,
 * and read a media id from upload answers.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UI;
using Xunit;

public class PhotoboothTests
{
	static PhotoboothScreen Open()
	{
		MashLabStart.ToMashLab();
		GameStart.Tap(UIManager.GetInstance<MashLabScreen>(), "BTNPicture");
		PhotoboothScreen booth = GameStart.WaitFor<PhotoboothScreen>(2f);
		EngineHost.Advance(0.5f);
		return booth;
	}

	[Fact]
	public void SavingAPictureWritesAPngAndAdvancesThePictureAchievement()
	{
		PhotoboothScreen booth = Open();
		// At most 20 retakes, stopping as soon as progress reaches 100.
		for (int i = 0; i < 20 && Social.SocialManager.Achievements.OfType<TakePictureAchievement>().First().Progress < 100; i++)
		{
			GameStart.Tap(booth, "BTNRetake");
		}
		Assert.True(Social.SocialManager.Achievements.OfType<TakePictureAchievement>().First().Progress >= 100);

		GameStart.Tap(booth, "BTNSave");
		EngineHost.Advance(0.5f);
		string[] files = Directory.GetFiles(Path.Combine(Application.persistentDataPath, "Mashers"), "*.png");
		Assert.Single(files);
		byte[] png = File.ReadAllBytes(files[0]);
		// The file must start with the PNG signature's first four bytes.
		Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, png.Take(4).ToArray());
		// Each camera roll entry is passed through GetFullPath before comparing, so both sides are
		// full paths.
		Assert.Contains(files[0], MiscWrapper.CameraRoll.Select(Path.GetFullPath));

		GameStart.Tap(booth, "BTNBack");
		EngineHost.Advance(0.5f);
		Assert.Null(UIManager.GetInstance<PhotoboothScreen>());
	}

	[Fact]
	public void ShufflingDrawsAnotherPoseOrExpression()
	{
		PhotoboothScreen booth = Open();
		Character hero = Object.FindObjectsOfType<PhotoBackground>().Single().screenshotAnchor.GetComponentInChildren<Character>();
		// Pose and head name form one key, so a change in either one counts.
		string first = hero.Animator.GetFloat("PhotoPoseID") + hero.HeadRef.name;
		bool changed = false;
		for (int i = 0; i < 20 && !changed; i++)
		{
			GameStart.Tap(booth, "BTNRetake");
			changed = first != hero.Animator.GetFloat("PhotoPoseID") + hero.HeadRef.name;
		}
		Assert.True(changed);

		hero.SwitchHead("surprised");
		Assert.Equal("HeadSurprised(Clone)", hero.HeadRef.name);
	}

	/// <summary>The id of a shared picture's upload, wherever the answer holds it, and none in an error.</summary>
	[Fact]
	public void TheUploadsMediaIdIsReadAsLastFieldAndMissingFromAnError()
	{
		// The id comes back as a string even when it is the last field and a number; an answer
		// holding only errors gives null.
		Assert.Equal("123", Twitter.TwitterHelper.GetMediaID("{\"size\":4,\"media_id\":123}"));
		Assert.Null(Twitter.TwitterHelper.GetMediaID("{\"errors\":[{\"code\":32}]}"));
	}
}

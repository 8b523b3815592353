/*
 * Language and sound tests run against the main menu world. Switching language saves the choice
 * and updates object groups, Image and SpriteRenderer sprites, and item icons. FixText reshapes
 * Arabic text once. Saved volumes are applied to the option sliders and audio sources and survive
 * a replacement AudioManager. Dice clips play in sequence, and BlendAudio fades the music to a
 * clip and back.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LanguageSoundTests
{
    /// <summary>
    /// Arabic text written in escapes, used to check FixText's shaping.
    /// </summary>
    const string Salam = "\u0633\u0644\u0627\u0645";

    [Fact]
    public void SwitchingLanguageSavesItAndUpdatesGroupsSpritesIconsAndText()
    {
        World.New();
        Sprite ar = new Sprite(), en = new Sprite();
        GameObject arabic = new GameObject("ar"), english = new GameObject("en");
        Image image = null;
        SpriteRenderer sprite = null;
        Text fixText = null;
        // These objects are built within Engine.Build, so their start-up code runs on the
        // following steps.
        Engine.Build(() =>
        {
            LanguageSwitch s = new GameObject("switch").AddComponent<LanguageSwitch>();
            s.arabicObjects = new[] { arabic };
            s.englisObjects = new[] { english };
            LanguageSprite onImage = new GameObject("image", typeof(Image)).AddComponent<LanguageSprite>();
            LanguageSprite onSprite = new GameObject("sprite", typeof(SpriteRenderer)).AddComponent<LanguageSprite>();
            onSprite.type = ImageType.Sprite;
            onImage.arabicSprite = onSprite.arabicSprite = ar;
            onImage.englishSprite = onSprite.englishSprite = en;
            image = onImage.GetComponent<Image>();
            sprite = onSprite.GetComponent<SpriteRenderer>();
            fixText = new GameObject("text", typeof(Text), typeof(FixText)).GetComponent<Text>();
            fixText.text = "Hi " + Salam;
        });
        Item item = ScriptableObject.CreateInstance<Item>();
        item.arabicIcon = ar;
        item.englishIcon = en;
        Engine.Step(2);
        // Before any switch, both groups stay active and the image shows the English sprite.
        Assert.True(arabic.activeSelf && english.activeSelf);
        Assert.Same(en, image.sprite);
        string shaped = fixText.text;
        // Only the Arabic part is rewritten into three presentation-form characters, and "Hi " is
        // left as is.
        Assert.Equal("Hi \uFEE1\uFEFC\uFEB3", shaped);
        // A further step must not shape the already shaped text again.
        Engine.Step();
        Assert.Equal(shaped, fixText.text);

        MainMenu.Instance.SwitchLanguage();
        Assert.Equal(1, PlayerPrefs.GetInt(GameSettings.LANGUAGE_KEY));
        Assert.True(arabic.activeSelf);
        Assert.False(english.activeSelf);
        Assert.Same(ar, image.sprite);
        Assert.Same(ar, sprite.sprite);
        // The item's icon follows the current language without being set again.
        Assert.Same(ar, item.icon);

        // The object is inactive, so a GameManager added to it does not start up before
        // ToggleLanguage is called directly.
        GameObject board = new GameObject("board");
        board.SetActive(false);
        board.AddComponent<GameManager>().ToggleLanguage();
        Assert.Equal(Language.English, GameSettings.language);
        Assert.True(english.activeSelf);
        Assert.Same(en, sprite.sprite);
        Assert.Same(en, item.icon);

        // A value outside the two languages is expected to leave English showing.
        GameSettings.Instance.SetLanguage(5);
        Assert.True(english.activeSelf);
        Assert.False(arabic.activeSelf);
        Assert.Same(en, image.sprite);
    }

    [Fact]
    public void OptionsApplySavedVolumesAndSlidersSaveNewOnes()
    {
        World.New(() =>
        {
            PlayerPrefs.SetFloat(GameSettings.MUSIC_KEY, 0.5f);
            PlayerPrefs.SetFloat(GameSettings.SFX_KEY, 0.25f);
        });
        AudioManager audio = AudioManager.Instance;
        // The saved music volume goes to both the slider and the manager's own AudioSource; the
        // effects volume goes to SoundEffect.
        Assert.Equal(0.5f, audio.options.music.value);
        Assert.Equal(0.5f, audio.GetComponent<AudioSource>().volume);
        Assert.Equal(0.25f, audio.SoundEffect.volume);

        // Setting the slider raises onValueChanged, which saves the value to prefs at once.
        audio.options.sfx.value = 0.75f;
        Assert.Equal(0.75f, PlayerPrefs.GetFloat(GameSettings.SFX_KEY));
        audio.options.SetVolume();
        Assert.Equal(0.75f, audio.SoundEffect.volume);

        AudioManager other = null;
        // A second AudioManager takes over as Instance and the first is destroyed. The new one
        // applies the saved 0.75 and 0.5 volumes.
        Engine.Build(() =>
        {
            other = new GameObject("other", typeof(AudioSource)).AddComponent<AudioManager>();
            other.SoundEffect = Host.Child<AudioSource>(other, "sfx");
        });
        Engine.Step();
        Assert.Same(other, AudioManager.Instance);
        Assert.False(audio);
        Assert.Equal(0.75f, other.SoundEffect.volume);
        Assert.Equal(0.5f, other.GetComponent<AudioSource>().volume);
    }

    [Fact]
    public void DiceSoundsPlayInTurnAndBlendFadesToAClipAndBack()
    {
        World.New();
        AudioManager audio = AudioManager.Instance;
        // The rolling clip keeps playing until somewhere between 1.4 and 1.6 seconds, when the
        // dice clip follows.
        audio.PlayDiceSounds();
        Assert.Same(audio.rollingDice.clips[0], audio.SoundEffect.lastPlayed);
        Engine.Run(1.4f);
        Assert.Same(audio.rollingDice.clips[0], audio.SoundEffect.lastPlayed);
        Engine.Run(0.2f);
        Assert.Same(audio.dice.clips[0], audio.SoundEffect.lastPlayed);

        AudioClip clip = new AudioClip();
        Animator anim = audio.GetComponent<Animator>();
        Assert.False(anim.enabled);
        // The blend enables the animator to fade in and plays the clip on blendSource. After the
        // given 2 seconds it fades out.
        audio.BlendAudio(clip, 2);
        Assert.True(anim.enabled && anim.GetBool("FadeIn"));
        Assert.Same(clip, audio.blendSource.lastPlayed);
        Engine.Run(2.1f);
        Assert.True(anim.GetBool("FadeOut") && anim.enabled);
        // The volume is changed during the fade-out, and the music slider shows it once the
        // animator has turned off.
        GameSettings.musicVolume = 0.3f;
        Engine.Run(1);
        Assert.False(anim.enabled);
        Assert.Equal(0.3f, audio.options.music.value);
    }
}

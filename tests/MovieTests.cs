/*
 * Plays #MOVIE commands through Story and checks the movie panel, its audio source and the
 * following text: a movie ends after its length or on a click, and a missing one is logged and
 * skipped.
 */
using UnityEngine.UI;
using Xunit;

public class MovieTests
{
	[Fact]
	public void MoviePlaysForItsLengthThenTheStoryGoesOn()
	{
		var story = new Story("#BGM=bgm01\nbefore\n#MOVIE=op,0.5\nafter");
		story.Begin();
		// The empty step clicks past before, which starts op at volume 0.5 with the voice muted.
		story.Do("");
		var movie = Story.Find<MovieManager>("MoviePanel");
		Assert.True(movie.visible);
		Assert.Equal("op", Story.Find<RawImage>("MoviePanelImage").texture.name);
		Assert.True(Story.Source("MoviePanel").isPlaying);
		Assert.Equal(0.5f, Story.Source("MoviePanel").volume);
		Assert.Equal(0f, Story.Source("Voice").volume);

		story.Do("wait 1");
		Assert.True(movie.visible);
		// One second in, the background music has faded to 0; by 2.5 seconds the movie is gone and
		// after shows.
		Assert.Equal(0f, Story.Source("BGM1").volume);
		story.Do("wait 1.5");
		Assert.False(movie.visible);
		Assert.Equal("after", Story.Text);
	}

	[Fact]
	public void AClickEndsTheMovieEarly()
	{
		var story = new Story("#MOVIE=op\nafter");
		story.Begin();
		story.Do("", "wait 0.5");
		Assert.False(Story.Find<MovieManager>("MoviePanel").visible);
		Assert.False(Story.Source("MoviePanel").isPlaying);
		Assert.Equal("after", Story.Text);
	}

	[Fact]
	public void AnUnknownMovieIsLoggedAndTheStoryGoesOn()
	{
		// The missing movie is reported in Begin's log, its panel stays hidden, and a click shows
		// after.
		var story = new Story("#MOVIE=nothing\nafter");
		Assert.Contains("動画ファイル無し:nothing", story.Begin());
		Assert.False(Story.Find<MovieManager>("MoviePanel").visible);
		story.Do("", "wait 0.5");
		Assert.Equal("after", Story.Text);
	}
}

/*
 * On each enable, shows the star Image only when the score has reached this star's threshold. The
 * score is either the live session score or the saved score for the selected level.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent( typeof(Image) )]
public class StarImageActivator : MonoBehaviour
{
	public StarType starType;

	private Image image;
	
	// if true, the state of star read from current score.
	// if false, the state of star read from cuurent user data profile.
	public  bool   fromCurrentScore = true;
    
	void Awake()
	{
		image = GetComponent<Image>();
	}

	private void OnEnable()
	{
		image.enabled = GetStar(starType);
	}

	bool GetStar(StarType star)
	{
		// A StarType outside the three cases leaves the threshold at 0.
		float score = 0f;

		if (fromCurrentScore)
		{
			switch (star)
			{
				case StarType.First:
					score = SessionInfo.current.design.firstStarScore;
					break;

				case StarType.Second:
					score = SessionInfo.current.design.secondStarScore;
					break;
            
				case StarType.Third:
					score = SessionInfo.current.design.thirdStarScore;
					break;
			}

			// The threshold is inclusive: a score of 1000 earns a star whose threshold is 1000.
			return score <= SessionInfo.current.GetScore();
		}
		else
		{
			switch (star)
			{
				case StarType.First:
					score = LevelDesign.selected.firstStarScore;
					break;

				case StarType.Second:
					score = LevelDesign.selected.secondStarScore;
					break;
            
				case StarType.Third:
					score = LevelDesign.selected.thirdStarScore;
					break;
			}
			
			// Compares against the user's stored score for the selected level's number.
			return score <= CurrentUser.main.GetScore(LevelDesign.selected.number);
		}
	}
}

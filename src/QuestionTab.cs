/*
 * Runs the question panel for one turn: SetQuestion fills it as an open keyboard question or a
 * four-choice question, counts down the ad interval and, for a new question, restarts the
 * TimerCountdown coroutine. The turn ends through AnswerQuestion or through the countdown reaching
 * zero; both update playScript's cell state, its cellValues grid of five cells per row and the
 * MainGameManager totals, then close the panel on delayed Invoke calls. The help actions spend a
 * free use from playScript first and coins only when none are left.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using RandomUnity = UnityEngine.Random;

public class QuestionTab : MonoBehaviour
{
	public GamePlay playScript;
	public Keybord keyBoardScript;
	public GameObject challengeModeTitle;
	public GameObject redCellBack;
	public GameObject blueCellBack;
	public GameObject blackCellBack;
	public Text roundText;
	public Image categoryImage;
	public Text questionText;
	public GameObject openQuestion;
	public GameObject letterBtn;
	public GameObject americanQuestion;
	public GameObject bombBtn;
	public GameObject flagActionButton;
	public Text coinsOnQuestTabText;
	public GameObject continueScreen;
	public Text continueTitle;
	public GameObject noMoreTimeScreen;
	public Text noMoreTimeTitle;
	public int questionType;	//1 - open, 2 - american
	public AnswerButton answer1Button;
	public AnswerButton answer2Button;
	public AnswerButton answer3Button;
	public AnswerButton answer4Button;
	public GameObject WrongAnim;
	public GameObject CorrectAnim;
	public Animator questionAnimator;
	/// <summary>
	/// Difficulty from 1 to 4; AnswerQuestion bumps the matching per-level counter, and any other
	/// value bumps none.
	/// </summary>
	int questDifficulty;

	/// <summary>
	/// The answer number AnswerQuestion treats as correct: rightAnswerNumber for four-choice
	/// questions, and 1 for open questions.
	/// </summary>
	int rightAnswerNo;
	string rightAnswer;
    /// <summary>
    /// The answer numbers the bomb help may still hide: 1 to 4 minus the right one, rebuilt for
    /// each four-choice question.
    /// </summary>
    List<int> wrongAnswers;
    /// <summary>
    /// Reset to 0 for each question; one bomb use hides two answers, and RemoveWrongAnswer refuses
    /// once this reaches 2, so the bomb works once per question.
    /// </summary>
    int removedWrongAnswers;

    public PathChecker checkPath;
    public Text timerText;

    /// <summary>
    /// Seconds left. A new question resets this to TimeToAnswer, and switch and timer help add to
    /// it while the countdown runs.
    /// </summary>
    int secondsForAnswer;

    /// <summary>
    /// Counts correct answers in a row across questions; a wrong answer stores it as the best
    /// streak if it is higher, then resets it to 0.
    /// </summary>
    int answersStreak;

    /// <summary>
    /// Set by the first AnswerQuestion call and cleared by SetQuestion, so any later taps on the
    /// same question are ignored.
    /// </summary>
    bool answered;

    public AudioSource questionAudioSource;
    public AudioClip questAppearClip;
	public AudioClip questDisappearClip;
	public AudioClip correctClip;
	public AudioClip wrongClip;
	public AudioClip secondsRemainClip;
	public AudioClip noTimeClip;
	public AudioClip bombClip;
	public AudioClip flagClip;
	public AudioClip switchClip;
	public AudioClip winClip;


	Constant cons = new Constant();


	public void PlayQuestAppearSound(){
		questionAudioSource.PlayOneShot(questAppearClip);
	}

	public void PlayQuestDisappearSound(){
		questionAudioSource.PlayOneShot(questDisappearClip);
	}

	public void PlayCorrectAnswerSound(){
		questionAudioSource.PlayOneShot(correctClip);
	}

	public void PlayWrongAnswerSound(){
		questionAudioSource.PlayOneShot(wrongClip);
	}

	public void PlayTimeWarningSound(){
		questionAudioSource.PlayOneShot(secondsRemainClip);
	}

	public void PlayTimeOutSound(){
		questionAudioSource.PlayOneShot(noTimeClip);
	}

	public void PlayBombHelpSound(){
		questionAudioSource.PlayOneShot(bombClip);
	}

	public void PlayFlagHelpSound(){
		questionAudioSource.PlayOneShot(flagClip);
	}

	public void PlaySwitchHelpSound(){
		questionAudioSource.PlayOneShot(switchClip);
	}

	public void PlayWinSound(){
		questionAudioSource.PlayOneShot(winClip);
	}


	public void UnPressCell(){
		SessionHandler.Instance.currentCell.CellUp ();
	}

	/// <summary>
	/// Kept so the answer updates this category's stats and the switch help reloads a question from
	/// the same category.
	/// </summary>
	private string curCategory;

	public void SetQuestion(bool fromQuestTab, bool challengeMode, int questionTypes, int questionDifficulty, int roundNumber, string category, string localisedCategory, string question, string answer1, string answer2, string answer3, string answer4, string flag1, string flag2, string flag3, string flag4, int rightAnswerNumber, string rightAnswerO){
		// The ad counter drops by one for each question shown. When it reaches exactly 0, an
		// interstitial is shown and the counter restarts at 3 if the player has more than 5 total
		// games, otherwise at 2. Example: a counter of 1 drops to 0, the ad shows, and with
		// TotalGames 6 it resets to 3.
		playScript.questionsTillAd--;
		answered = false;
		if (playScript.questionsTillAd == 0) {
			if (MainGameManager.Instance.TotalGames > 5) {
				playScript.questionsTillAd = 3;
			} else {
				playScript.questionsTillAd = 2;
			}
			AdMobAds.Instance.ShowInterstatial ();
		}

		rightAnswerO.ToUpper ();

		// Hidden by default; only the four-choice branch shows it again, when flag data exists.
		flagActionButton.SetActive (false);
		questDifficulty = questionDifficulty;

		coinsOnQuestTabText.text = MainGameManager.Instance.PlayerCoins.ToString ();

		challengeModeTitle.SetActive (challengeMode);

		string imgPath = "CategoriesIcons/";

		// The cell type picks the background: 1 red, 2 blue, 3 black, any other value none. Types
		// 1 and 2 load the icon CategoriesIcons/<category>_h from Resources; the other types ask
		// playScript for the sprite.
		switch (SessionHandler.Instance.currentCell.cellType) {
			case 1:
				redCellBack.SetActive (true);
				blueCellBack.SetActive (false);
				blackCellBack.SetActive (false);

				categoryImage.sprite = Resources.Load<Sprite> (imgPath + category + "_h");
				break;
			case 2:
				redCellBack.SetActive (false);
				blueCellBack.SetActive (true);
				blackCellBack.SetActive (false);

				categoryImage.sprite = Resources.Load<Sprite> (imgPath + category + "_h");
				break;
			case 3:
				redCellBack.SetActive (false);
				blueCellBack.SetActive (false);
				blackCellBack.SetActive (true);

				categoryImage.sprite = playScript.GetSpriteForCategory(category);
				break;
			default:
				redCellBack.SetActive (false);
				blueCellBack.SetActive (false);
				blackCellBack.SetActive (false);

				categoryImage.sprite = playScript.GetSpriteForCategory(category);
				break;
		}

		curCategory = category;

		roundText.text = localisedCategory;

		// When LocalLanguage is exactly "Hebrew", the category label and the upper-cased question
		// both pass through FlipText.FlipString after they are set, and the question also gets a
		// line spacing of -1.
		if (MainGameManager.Instance.LocalLanguage == "Hebrew") {
			roundText.text = FlipText.FlipString (roundText.text);
		}

		questionText.text = question.ToUpper ();

		if (MainGameManager.Instance.LocalLanguage == "Hebrew") {
			questionText.text = FlipText.FlipString (questionText.text);
			questionText.lineSpacing = -1f;
		}


		questionType = questionTypes;
		// Type 1 shows the letter keyboard; any other value shows the four answer buttons and the
		// bomb.
		switch (questionType) {
			case 1:
				americanQuestion.SetActive (false);
				bombBtn.SetActive (false);
				openQuestion.SetActive (true);
				letterBtn.SetActive (true);
			
				rightAnswer = rightAnswerO;

                // Fixed at 1, so for an open question AnswerQuestion(1) is the only call that
                // counts as correct.
                rightAnswerNo = 1;
			
				keyBoardScript.CreateWord (rightAnswerO);
			break;
			default:
				americanQuestion.SetActive (true);
				bombBtn.SetActive (true);
				openQuestion.SetActive (false);
				letterBtn.SetActive (false);
			
				answer1Button.SetAnswer (answer1);
				answer1Button.HideFlag ();
				answer2Button.SetAnswer (answer2);
				answer2Button.HideFlag ();
				answer3Button.SetAnswer (answer3);
				answer3Button.HideFlag ();
				answer4Button.SetAnswer (answer4);
				answer4Button.HideFlag ();

				// Only flag1 is tested: if it is non-empty, all four buttons are marked as flagged
				// and take flag1 to flag4 as given.
				if (flag1 != null && flag1 != string.Empty) {
					flagActionButton.SetActive (true);

					answer1Button.hasFlag = true;
					answer1Button.flagName = flag1;

					answer2Button.hasFlag = true;
					answer2Button.flagName = flag2;

					answer3Button.hasFlag = true;
					answer3Button.flagName = flag3;

					answer4Button.hasFlag = true;
					answer4Button.flagName = flag4;
				} else {
					flagActionButton.SetActive (false);
				}
			
				rightAnswerNo = rightAnswerNumber;

                Debug.Log ("Right answer no: "+rightAnswerNo);

                // Example: a rightAnswerNumber of 3 leaves [1, 2, 4]. A number outside 1 to 4
                // removes nothing, so all four stay hideable.
                wrongAnswers = new List<int>();
                wrongAnswers.Add(1);
                wrongAnswers.Add(2);
                wrongAnswers.Add(3);
                wrongAnswers.Add(4);

                wrongAnswers.Remove(rightAnswerNumber);
			break;
		}

        removedWrongAnswers = 0;

        // A replacement question (fromQuestTab) adds TimeToAddSwitch to the countdown already
        // running, with no reset, no animation and no second coroutine. Otherwise the timer
        // restarts from TimeToAnswer. The coroutine is started by name because only that lets
        // StopCoroutine("TimerCountdown") stop it.
        if(fromQuestTab){
            secondsForAnswer += MainGameManager.Instance.TimeToAddSwitch;
        }else{
            secondsForAnswer = MainGameManager.Instance.TimeToAnswer;

            questionAnimator.SetTrigger("ShowQuestion");
            StartCoroutine("TimerCountdown");
        }
    }

    IEnumerator TimerCountdown()
    {
   		// The loop decrements before it displays, so a TimeToAnswer of 30 first shows 00:29, and
   		// 65 shows 01:04. The loop reads secondsForAnswer again on each pass, so time added by the
   		// help actions keeps it running. The warning clip plays on any tick that reaches exactly
   		// 5.
   		while (secondsForAnswer > 0)
    	{
       		secondsForAnswer--;
       		int minutes = Mathf.FloorToInt(secondsForAnswer / 60F);
       		int seconds = Mathf.FloorToInt(secondsForAnswer - minutes * 60);
        	timerText.text =  string.Format("{0:00}:{1:00}", minutes, seconds);

			if (secondsForAnswer == 5) {
				PlayTimeWarningSound ();
			}

       		yield return new WaitForSeconds(1);
    	}

		StopCoroutine ("TimerCountdown");

		// A time-out is settled like a wrong answer. In challenge mode the mode simply ends. If a
		// cell is already waiting (isThereCellToAnswer), the current cell turns black, as type 3
		// on the board and in cellValues. Otherwise the current cell becomes the waiting one, and
		// its coordinates go into answerCellX and answerCellY.
		if (playScript.challengeMode) {
			//просто закрываем окно вопроса
			playScript.challengeMode = false;
		} else if (playScript.isThereCellToAnswer) {
			//делаем ячейку чёрной и убираем с неё ответ
			playScript.isThereCellToAnswer = false;
			SessionHandler.Instance.currentCell.SetCellType (3);
			// The grid is row-major with five cells per row: cell (3, 2) is index 3 + 2*5 = 13.
			int cellValueIndex = SessionHandler.Instance.currentCell.cellX + SessionHandler.Instance.currentCell.cellY * 5;
			playScript.cellValues[cellValueIndex] = 3;
		} else {
			playScript.isThereCellToAnswer = true;
			playScript.answerCellX = SessionHandler.Instance.currentCell.cellX;
			playScript.answerCellY = SessionHandler.Instance.currentCell.cellY;
		}

		playScript.turnEnded = true;

		// The round number advances only when the local player is not the session's red player.
		if (SessionHandler.Instance.currentSession.redPlayerId != MainGameManager.Instance.LocalPlayerId) {
			playScript.roundNo ++;
		}

		// The time-out counts in the total of wrong answers, and the no-time screen then shows the
		// localised OutOfTime text.
		MainGameManager.Instance.WrongAnswers ++;
		PlayTimeOutSound ();
		noMoreTimeTitle.text = XLocalization.Get ("OutOfTime");
		if (MainGameManager.Instance.LocalLanguage == "Hebrew") {
			noMoreTimeTitle.text = FlipText.FlipString (noMoreTimeTitle.text);
		}
		noMoreTimeScreen.SetActive (true);
	}

	public void AnswerQuestion(int answerNo){
		if (answered) {
			return;
		}

		// Stops the countdown, and any clip still playing on the question source, before the
		// answer is judged.
		StopCoroutine ("TimerCountdown");
		questionAudioSource.Stop ();
		answered = true;

		playScript.loadingQuestion = false;
		playScript.numberOfPlayerAnswers ++;
		
		if (answerNo == rightAnswerNo) {
			playScript.UpdateCategoriesStats (curCategory, true);

			// The claimed cell type is 1 when the local player is the session's red player and 2
			// otherwise; challenge mode forces 0 instead.
			int cellTypeForCorrectAnswer = 0;
			if(SessionHandler.Instance.currentSession.redPlayerId == MainGameManager.Instance.LocalPlayerId){
				cellTypeForCorrectAnswer = 1;
			}else{
				cellTypeForCorrectAnswer = 2;
			}

			if (playScript.challengeMode) {
				cellTypeForCorrectAnswer = 0;
			}

			answersStreak ++;

			switch (answerNo) {
				case 1:
					answer1Button.SetCorrect ();
				break;	
				case 2:
					answer2Button.SetCorrect ();
				break;
				case 3:
					answer3Button.SetCorrect ();
				break;
				case 4:
					answer4Button.SetCorrect ();
				break;
			}

			CorrectAnim.SetActive (true);
			PlayCorrectAnswerSound ();
            
			// The grid value changes at once, before DrawPath runs, while the cell's animated
			// change waits 3 seconds, the same delay as CloseQuestionCorrect.
			StartCoroutine (SwitchCellTypeWithAnimation (cellTypeForCorrectAnswer));
			int cellValueIndex = SessionHandler.Instance.currentCell.cellX + SessionHandler.Instance.currentCell.cellY * 5;
			playScript.cellValues[cellValueIndex] = cellTypeForCorrectAnswer;

			playScript.pathDrawScript.DrawPath ();


			playScript.numberOfRightPlayerAnswers ++;

			// Each correct answer adds 10 to the total and weekly scores and 10 to the local
			// side's session points, shown in cashText.
			MainGameManager.Instance.CorrectAnswers ++;
			MainGameManager.Instance.TotalScore += 10;
			MainGameManager.Instance.WeeklyScore += 10;

			if (SessionHandler.Instance.currentSession.redPlayerId == MainGameManager.Instance.LocalPlayerId) {
				SessionHandler.Instance.currentSession.redPlayerPoints += 10;
				playScript.cashText.text = SessionHandler.Instance.currentSession.redPlayerPoints.ToString();
			} else {
				SessionHandler.Instance.currentSession.bluePlayerPoints += 10;
				playScript.cashText.text = SessionHandler.Instance.currentSession.bluePlayerPoints.ToString();
			}

			switch (questDifficulty) {
				case 1:
					MainGameManager.Instance.CorrectAnswersLevel1 ++;
				break;
				case 2:
					MainGameManager.Instance.CorrectAnswersLevel2 ++;
				break;
				case 3:
					MainGameManager.Instance.CorrectAnswersLevel3 ++;
				break;
				case 4:
					MainGameManager.Instance.CorrectAnswersLevel4 ++;
				break;
			}
				
			// Only the local player's colour is checked for a win. A win adds 100 to the total
			// score, 10 to the weekly score and 100 to the session points, then adds the side's
			// session points divided by coinsForScoreDivider (integer division) as coins. With 150
			// points and a divisor of 10 that gives 15 coins. The continue screen follows after 2
			// seconds; without a win the panel closes after 3.
			if (SessionHandler.Instance.currentSession.redPlayerId == MainGameManager.Instance.LocalPlayerId) {
				if (checkPath.IsThereWinningPathForRed ()) {
					Debug.Log ("red wins!");

					MainGameManager.Instance.GameWins ++;

					continueTitle.text = XLocalization.Get ("YouWin");
					if (MainGameManager.Instance.LocalLanguage == "Hebrew") {
						continueTitle.text = FlipText.FlipString (continueTitle.text);
					}

					playScript.gameFinished = true;
                    playScript.redWon = true;

					MainGameManager.Instance.TotalScore += 100;
					MainGameManager.Instance.WeeklyScore += 10;

					SessionHandler.Instance.currentSession.redPlayerPoints += 100;

					MainGameManager.Instance.PlayerCoins += (SessionHandler.Instance.currentSession.redPlayerPoints/cons.coinsForScoreDivider);

					AnalyticsManager.Instance.SendWinsAnalytics ();

					Invoke ("WonTheGame", 2f);
				} else {
					Invoke ("CloseQuestionCorrect", 3f);
				}
			} else {
				if (checkPath.IsThereWinningPathForBlue ()) {
					Debug.Log ("blue wins!");
					MainGameManager.Instance.GameWins ++;

					continueTitle.text = XLocalization.Get ("YouWin");
					if (MainGameManager.Instance.LocalLanguage == "Hebrew") {
						continueTitle.text = FlipText.FlipString (continueTitle.text);
					}

					playScript.gameFinished = true;

					MainGameManager.Instance.TotalScore += 100;
					MainGameManager.Instance.WeeklyScore += 10;

					SessionHandler.Instance.currentSession.bluePlayerPoints += 100;

					MainGameManager.Instance.PlayerCoins += (SessionHandler.Instance.currentSession.bluePlayerPoints/cons.coinsForScoreDivider);

					AnalyticsManager.Instance.SendWinsAnalytics ();

					Invoke ("WonTheGame", 2f);
				} else {
					Invoke ("CloseQuestionCorrect", 3f);
				}
			}	

			// In challenge mode the won-challenge popup shows at once, before the delayed Invoke
			// calls above run.
			if (playScript.challengeMode) {
				playScript.ShowWonChallengePopup();
				playScript.challengeMode = false;
			}

		} else {
			playScript.UpdateCategoriesStats (curCategory, false);

			// The streak is reported, kept as the stored best if it beats it, and only then reset.
			AnalyticsManager.Instance.SendAnswerStreak (answersStreak);

			if (answersStreak > MainGameManager.Instance.AnswerStreak) {
				MainGameManager.Instance.AnswerStreak = answersStreak;
			}
			
			answersStreak = 0;


			switch (answerNo) {
				case 1:
					answer1Button.SetWrong ();
				break;	
				case 2:
					answer2Button.SetWrong ();
				break;
				case 3:
					answer3Button.SetWrong ();
				break;
				case 4:
					answer4Button.SetWrong ();
				break;
			}

			WrongAnim.SetActive (true);
			PlayWrongAnswerSound ();
			// The cell is handled the same way as on a time-out in TimerCountdown.
			if (playScript.challengeMode) {
				playScript.challengeMode = false;
			} else if (playScript.isThereCellToAnswer) {
				//делаем ячейку чёрной и убираем с неё ответ
				playScript.isThereCellToAnswer = false;
				SessionHandler.Instance.currentCell.SetCellType (3);
				int cellValueIndex = SessionHandler.Instance.currentCell.cellX + SessionHandler.Instance.currentCell.cellY * 5;
				playScript.cellValues[cellValueIndex] = 3;
			} else {
				playScript.isThereCellToAnswer = true;
				playScript.answerCellX = SessionHandler.Instance.currentCell.cellX;
				playScript.answerCellY = SessionHandler.Instance.currentCell.cellY;
			}

			playScript.turnEnded = true;

			if (SessionHandler.Instance.currentSession.redPlayerId != MainGameManager.Instance.LocalPlayerId) {
				playScript.roundNo ++;
			}

			MainGameManager.Instance.WrongAnswers ++;


			switch (questDifficulty) {
				case 1:
					MainGameManager.Instance.WrongAnswersLevel1 ++;
				break;
				case 2:
					MainGameManager.Instance.WrongAnswersLevel2 ++;
				break;
				case 3:
					MainGameManager.Instance.WrongAnswersLevel3 ++;
				break;
				case 4:
					MainGameManager.Instance.WrongAnswersLevel4 ++;
				break;
			}

			// After 3 seconds CloseQuestionWrong shows an interstitial and returns to the home
			// screen.
			Invoke ("CloseQuestionWrong", 3f);
		}
	}

	void WonTheGame(){
		PlayWinSound ();
		continueScreen.SetActive (true);
	}

	/// <summary>
	/// currentCell is read after the wait, so the cell changed is whichever one is current 3
	/// seconds later.
	/// </summary>
	IEnumerator SwitchCellTypeWithAnimation(int typeToChange){
		yield return new WaitForSeconds (3f);
		SessionHandler.Instance.currentCell.SetAnimatedCellType (typeToChange);
	}

	void CloseQuestionWrong(){
		AdMobAds.Instance.ShowInterstatial ();
		WrongAnim.SetActive (false);
		playScript.GoHomeScreen ();
	}

	/// <summary>
	/// Hides the panel through the animator instead of leaving the screen as the wrong-answer close
	/// does.
	/// </summary>
	void CloseQuestionCorrect(){
		CorrectAnim.SetActive (false);

		questionAnimator.SetTrigger ("HideQuestion");
	}
		
	/// <summary>
	/// A free timer is spent first; without one, any positive coin balance pays cons.bombPrice.
	/// Either way TimeToAdd seconds are added and shown at once: 12 seconds plus 15 shows 00:27.
	/// </summary>
	public void TimerAction(){
		if (playScript.numberOfFreeTimers > 0) {
			playScript.numberOfFreeTimers -= 1;
			playScript.UpdateStats ();

			secondsForAnswer += MainGameManager.Instance.TimeToAdd;

			int minutes = Mathf.FloorToInt(secondsForAnswer / 60F);
			int seconds = Mathf.FloorToInt(secondsForAnswer - minutes * 60);
			timerText.text =  string.Format("{0:00}:{1:00}", minutes, seconds);

			AnalyticsManager.Instance.SendUseHelp ("timer");
		} else if (MainGameManager.Instance.PlayerCoins > 0) {
			MainGameManager.Instance.PlayerCoins -= cons.bombPrice;
			coinsOnQuestTabText.text = MainGameManager.Instance.PlayerCoins.ToString ();
			playScript.UpdateStats ();

			secondsForAnswer += MainGameManager.Instance.TimeToAdd;

			int minutes = Mathf.FloorToInt(secondsForAnswer / 60F);
			int seconds = Mathf.FloorToInt(secondsForAnswer - minutes * 60);
			timerText.text =  string.Format("{0:00}:{1:00}", minutes, seconds);

			AnalyticsManager.Instance.SendUseHelp ("timer");
		}
	}

	/// <summary>
	/// With no free switch left, this charges cons.newQuestPrice, then asks playScript for a new
	/// question with the same category and challenge mode.
	/// </summary>
	public void SwitchAction(){
		if (playScript.numberOfFreeSwitches > 0) {
			PlaySwitchHelpSound ();

			playScript.numberOfFreeSwitches -= 1;
			playScript.UpdateStats ();

			playScript.LoadQuestion (curCategory, playScript.challengeMode, true, false);

			AnalyticsManager.Instance.SendUseHelp ("switch question");
		} else if (MainGameManager.Instance.PlayerCoins > 0) {
			PlaySwitchHelpSound ();

			MainGameManager.Instance.PlayerCoins -= cons.newQuestPrice;
			coinsOnQuestTabText.text = MainGameManager.Instance.PlayerCoins.ToString ();
			playScript.UpdateStats ();

			playScript.LoadQuestion (curCategory, playScript.challengeMode, true, false);

			AnalyticsManager.Instance.SendUseHelp ("switch question");
		}
	}

	public void LetterAddAction(){
		if (playScript.numberOfFreeLetters > 0) {
			playScript.numberOfFreeLetters -= 1;
			playScript.UpdateStats ();
			
			keyBoardScript.OpenALetter ();

			AnalyticsManager.Instance.SendUseHelp ("open letter");
		} else if (MainGameManager.Instance.PlayerCoins > 0) {
			MainGameManager.Instance.PlayerCoins -= cons.newQuestPrice;
			coinsOnQuestTabText.text = MainGameManager.Instance.PlayerCoins.ToString ();
			playScript.UpdateStats ();

			keyBoardScript.OpenALetter ();

			AnalyticsManager.Instance.SendUseHelp ("open letter");
		}
	}

	/// <summary>
	/// Draws on the same free-timer count as TimerAction, and costs cons.newQuestPrice when none is
	/// left.
	/// </summary>
	public void FlagsShowAction(){
		if (playScript.numberOfFreeTimers > 0) {
			PlayFlagHelpSound ();

			playScript.numberOfFreeTimers -= 1;
			playScript.UpdateStats ();

			answer1Button.ShowFlag ();
			answer2Button.ShowFlag ();
			answer3Button.ShowFlag ();
			answer4Button.ShowFlag ();

			AnalyticsManager.Instance.SendUseHelp ("show flags");
		} else if (MainGameManager.Instance.PlayerCoins > 0) {
			PlayFlagHelpSound ();

			MainGameManager.Instance.PlayerCoins -= cons.newQuestPrice;
			coinsOnQuestTabText.text = MainGameManager.Instance.PlayerCoins.ToString ();
			playScript.UpdateStats ();

			answer1Button.ShowFlag ();
			answer2Button.ShowFlag ();
			answer3Button.ShowFlag ();
			answer4Button.ShowFlag ();

			AnalyticsManager.Instance.SendUseHelp ("show flags");
		}
	}

    /// <summary>
    /// Acts only while wrong answers remain and none have been hidden yet for this question; free
    /// bombs are spent before coins.
    /// </summary>
    public void RemoveWrongAnswer(){
        if (wrongAnswers.Count > 0 && removedWrongAnswers < 2) {
            if (playScript.numberOfFreeBombs > 0) {
                playScript.numberOfFreeBombs -= 1;
                playScript.UpdateStats ();

                PlayBombHelpSound ();

                ActuallyRemove2WrongAnswers ();

            } else if (MainGameManager.Instance.PlayerCoins > 0) {
                MainGameManager.Instance.PlayerCoins -= cons.bombPrice;
                coinsOnQuestTabText.text = MainGameManager.Instance.PlayerCoins.ToString ();
                playScript.UpdateStats ();

                PlayBombHelpSound ();

                ActuallyRemove2WrongAnswers ();
            }
        }
    }

    void ActuallyRemove2WrongAnswers(){
        AnalyticsManager.Instance.SendUseHelp ("remove answer");
        //remove two wrong answers
        int answerToHide;

        // Each of the two rounds hides a random remaining wrong answer, and Range's exclusive
        // upper bound allows any index to be drawn. Example: with right answer 2 the list is [1,
        // 3, 4]; drawing 4 leaves [1, 3], and drawing 1 then leaves answers 2 and 3 on screen.
        for (int i = 2; i > 0; i--) {
            answerToHide = wrongAnswers[RandomUnity.Range(0,wrongAnswers.Count)];

            switch (answerToHide) {
                case 1:
                    answer1Button.SetNonActive ();
                break;
                case 2:
                    answer2Button.SetNonActive ();
                break;
                case 3:
                    answer3Button.SetNonActive ();
                break;
                case 4:
                    answer4Button.SetNonActive ();
                break;
            }

            wrongAnswers.Remove(answerToHide);
            removedWrongAnswers++;
        }
    }
}

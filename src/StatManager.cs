/*
 * Computes display strings for play statistics from the level records in GameGlobals and cycles
 * them through a fading on-screen ticker. UpdateStats walks every level once and fills statValues,
 * which is indexed by StatValues. The public Stats list is what gets labelled and shown, and
 * StatValue and StatSecondValue map each Stats entry onto one or two StatValues slots.
 * SwitchOnTicker refreshes the values, then starts a fade loop in which TickerFadeIn and
 * TickerFadeOut schedule each other through tween callbacks, choosing a new random stat each
 * cycle.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class StatManager : MonoBehaviour {
	public static StatManager Instance;
	/// <summary>
	/// NA_STRING is the value written for any stat that has no data. The ticker and
	/// StatShouldBeShown detect it by string equality.
	/// </summary>
	public static float NOT_APPLICABLE = -99999.0f;
	public static int   PLAYERS_THRESHOLD = 9999;
	public static string NA_STRING = "n/a";

	private Text statHeader;
	public Text statTicker;
	/// <summary>
	/// Index into Stats of the stat last shown, so that the next pick differs. It starts at 0,
	/// which is PercentageComplete and is never picked anyway.
	/// </summary>
	private int lastTickerStat;

	public Text completeTime;

	/// <summary>
	/// Slots of statValues. Stats that show a level plus a figure get two slots here (Level and
	/// Amount), which is why this enum has more entries than Stats.
	/// </summary>
	public enum StatValues{
		PercentageComplete = 0,
		SRanked,
		ARanked,
		BRanked,
		Completed,
		Unlocked,
		CompletionTime,
		TotalPlayTime,
		TotalDeaths,
		DeathsPerMinute,
		MostDeathsAmount,
		MostDeathsLevel,
		HardestLevel,
		MostPlayedAmount,
		MostPlayedLevel,
		MostCompletedAmount,
		MostCompletedLevel,
		FastestAmount,
		FastestLevel,
		SlowestAmount,
		SlowestLevel,
		AverageSpeed,
		DesignersFired,
		GlobalDeaths,
		GlobalPlayers,
		MAX
	}
	/// <summary>
	/// Entries the ticker can label and display. MAX is the count and serves as the exclusive upper
	/// bound for random picks.
	/// </summary>
	public enum Stats{
		PercentageComplete = 0,
		SRanked,
		ARanked,
		BRanked,
		Completed,
		Unlocked,
		CompletionTime,
		TotalPlayTime,
		TotalDeaths,
		DeathsPerMinute,
		MostDeaths,
		HardestLevel,
		MostPlayed,
		MostCompleted,
		Fastest,
		Slowest,
		AverageSpeed,
		DesignersFired,
		GlobalDeaths,
		GlobalPlayers,
		MAX
	}
	/// <summary>
	/// Sized by StatValues.MAX. Every slot is rewritten by each UpdateStats call, so readers always
	/// see values from the latest call.
	/// </summary>
	private string[] statValues = new string[(int)StatValues.MAX];
	private int _totalDeaths;
	/// <summary>
	/// Compared with _totalDeaths in StatShouldBeShown, which hides the global figure while it is
	/// below the local total.
	/// </summary>
	private long _globalDeaths;

	void Start () {
		// The singleton is registered in Start. A duplicate destroys its object immediately and
		// returns before touching any UI.
		if(StatManager.Instance){
			Debug.LogError("TWO StatManager SITTING IN A TREE");
			DestroyImmediate (this.gameObject); 
			return;
		}
		else {
			StatManager.Instance = this; 
		}

		// Requires a Text component on this object for the header line. The zero-duration fades
		// leave the header, ticker and completion time invisible until SwitchOnTicker.
		statHeader = this.GetComponent<Text>();
		statHeader.DOFade (0.0f, 0.0f);
		statTicker.DOFade (0.0f, 0.0f);

		completeTime.DOFade (0.0f, 0.0f);
		completeTime.gameObject.SetActive (false);

		UpdateStats ();
	}
	
	void Update () 
	{}

	public void SwitchOnTicker()
	{
		// Recomputes the values so the ticker reflects progress made since Start.
		UpdateStats ();
		TickerFadeIn ();

		statHeader.DOFade(1.0f, 2.0f).SetDelay(1);

		// Completion time appears only when every level is completed. Otherwise UpdateStats stores
		// n/a and StatShouldBeShown rejects it.
		if (StatShouldBeShown (Stats.CompletionTime)) {
			completeTime.gameObject.SetActive (true);
			completeTime.text = StatLabel(Stats.CompletionTime) + " : " + StatValue(Stats.CompletionTime);
			completeTime.DOFade (1.0f, 2.0f).SetDelay(1.0f);
		} else {
			completeTime.gameObject.SetActive (false);
			completeTime.DOFade (0.0f, 0.5f);
		}
	}
	/// <summary>
	/// Changes the text while the ticker is fully faded out, then fades in over 2 s after a 1 s
	/// delay. OnComplete chains to TickerFadeOut, which waits 7 s, fades out over 2 s and chains
	/// back here. One cycle therefore lasts 12 s and repeats for as long as the tweens run.
	/// </summary>
	void TickerFadeIn()
	{
		UpdateTickerStat();

		statTicker.DOFade(1.0f, 2.0f)
			.SetDelay(1)
			.OnComplete(TickerFadeOut);
	}
	void TickerFadeOut()
	{
		statTicker.DOFade(0.0f, 2.0f)
			.SetDelay(7)
			.OnComplete(TickerFadeIn);
	}

	void UpdateTickerStat ()
	{
		// Starting from lastTickerStat guarantees at least one draw. Random.Range with int
		// arguments excludes the upper bound, so picks fall in 0..MAX-1. Draws repeat until one is
		// not the previous stat, is neither of the two stats shown elsewhere, is allowed by
		// StatShouldBeShown and is not n/a.
		int stat = lastTickerStat;

		///////////
		// SELECT A RANDOM STAT FROM A RESTRICTED RANGE
		while(	stat == lastTickerStat || 
				stat == (int)Stats.PercentageComplete || stat == (int)Stats.CompletionTime ||
				(!StatShouldBeShown ((StatManager.Stats)stat)) || 
				StatValue((StatManager.Stats)stat) == NA_STRING)
			stat = Random.Range (0, (int)Stats.MAX);

		///////////
		// FIRST LINE OF TICKER STATS SHOULD BE ALWAYS "% COMPLETE" and "SECOND STAT, RANDOMIZED"
		statHeader.text = StatLabel(Stats.PercentageComplete) + " : " + statValues[(int)StatValues.PercentageComplete] + "\n";
		// The header always carries percentage complete, and the randomly drawn stat goes on the
		// ticker line.
		statTicker.text = StatLabel((StatManager.Stats)stat) + " : ";

		///////////
		// SECOND LINE OF TICKER STATS IS RANDOMIZED. THERE MAY BE A SECONDARY VALUE USED TO SHOW THE SECOND INSTANCE OF A PREDICATE
		statTicker.text += StatValue((StatManager.Stats)stat);
		// Paired stats add their amount, e.g. MostDeaths shows the level string followed by a
		// parenthesised count with a localized suffix. For other stats this is empty and nothing
		// is appended.
		string secondString = StatSecondValue ((StatManager.Stats)stat);
		if (secondString != string.Empty)
			statTicker.text += " " + secondString;

		lastTickerStat = stat;
	}

	////////////////////////////////////////
	// SUPER USEFUL, THESE!
	public string StatLabel( Stats stat )
	{
		// Maps each Stats entry to an I2 Localization term. MAX, or any value outside the enum,
		// falls through to "unknown".
		switch (stat) 
		{
		case Stats.PercentageComplete:	{ 	return I2.Loc.LocalizationManager.GetTermTranslation("ST_PERCENTAGE_COMPLETE"); 	}
		case Stats.SRanked:				{ 	return I2.Loc.LocalizationManager.GetTermTranslation("ST_SRANKED");				}
		case Stats.ARanked:				{ 	return I2.Loc.LocalizationManager.GetTermTranslation("ST_ARANKED");		    		}
		case Stats.BRanked:				{ 	return I2.Loc.LocalizationManager.GetTermTranslation("ST_BRANKED");		    		}
		case Stats.Completed:			{ 	return I2.Loc.LocalizationManager.GetTermTranslation("ST_COMPLETED");    		}
		case Stats.Unlocked:			{ 	return I2.Loc.LocalizationManager.GetTermTranslation("ST_UNLOCKED");    			}
		case Stats.CompletionTime:		{ 	return I2.Loc.LocalizationManager.GetTermTranslation("ST_COMPLETION_TIME");		}
		case Stats.TotalPlayTime:		{ 	return I2.Loc.LocalizationManager.GetTermTranslation("ST_TOTAL_PLAY_TIME");		}
		case Stats.TotalDeaths:			{ 	return I2.Loc.LocalizationManager.GetTermTranslation("ST_TOTAL_DEATHS");  		}
		case Stats.DeathsPerMinute:		{ 	return I2.Loc.LocalizationManager.GetTermTranslation("ST_DEATHS_PER_MINUTE");	}
		case Stats.MostDeaths:			{ 	return I2.Loc.LocalizationManager.GetTermTranslation("ST_MOST_DEATHS");	    	}
		case Stats.HardestLevel:		{	return I2.Loc.LocalizationManager.GetTermTranslation("ST_HARDEST_LEVEL");		}
		case Stats.MostPlayed:			{	return I2.Loc.LocalizationManager.GetTermTranslation("ST_MOST_PLAYED");			}
		case Stats.MostCompleted:		{	return I2.Loc.LocalizationManager.GetTermTranslation("ST_MOST_COMPLETED");		}
		case Stats.Fastest:				{	return I2.Loc.LocalizationManager.GetTermTranslation("ST_FASTEST");				}
		case Stats.Slowest:				{	return I2.Loc.LocalizationManager.GetTermTranslation("ST_SLOWEST");				}
		case Stats.AverageSpeed:		{	return I2.Loc.LocalizationManager.GetTermTranslation("ST_AVERAGE_SPEED");		}
		case Stats.DesignersFired:		{	return I2.Loc.LocalizationManager.GetTermTranslation("ST_DESIGNERS_FIRED");		}
		case Stats.GlobalDeaths:		{	return I2.Loc.LocalizationManager.GetTermTranslation("ST_GLOBAL_DEATHS");		}
		case Stats.GlobalPlayers:		{	return I2.Loc.LocalizationManager.GetTermTranslation("ST_GLOBAL_PLAYERS");		}
		}
		return "unknown";
	}
	public string StatValue( Stats stat)
	{
		// Stats that pair a level with a number return the Level slot here, and StatSecondValue
		// returns the matching Amount slot.
		switch (stat) 
		{
		case Stats.PercentageComplete:	{ 	return statValues[(int)StatValues.PercentageComplete]; 	}
		case Stats.SRanked:				{	return statValues[(int)StatValues.SRanked];		    	}
		case Stats.ARanked:				{	return statValues[(int)StatValues.ARanked];		    	}
		case Stats.BRanked:				{	return statValues[(int)StatValues.BRanked];		    	}
		case Stats.Completed:			{	return statValues[(int)StatValues.Completed];    		}
		case Stats.Unlocked:			{	return statValues[(int)StatValues.Unlocked];    		}
		case Stats.CompletionTime:		{	return statValues[(int)StatValues.CompletionTime];		}
		case Stats.TotalPlayTime:		{	return statValues[(int)StatValues.TotalPlayTime];		}
		case Stats.TotalDeaths:			{	return statValues[(int)StatValues.TotalDeaths];  		}
		case Stats.DeathsPerMinute:		{	return statValues[(int)StatValues.DeathsPerMinute];		}
		case Stats.MostDeaths:			{	return statValues[(int)StatValues.MostDeathsLevel];	}
		case Stats.HardestLevel:		{	return statValues[(int)StatValues.HardestLevel]; 		}
		case Stats.MostPlayed:			{	return statValues[(int)StatValues.MostPlayedLevel];	}
		case Stats.MostCompleted:		{	return statValues[(int)StatValues.MostCompletedLevel];	}
		case Stats.Fastest:				{	return statValues[(int)StatValues.FastestLevel];		}
		case Stats.Slowest:				{	return statValues[(int)StatValues.SlowestLevel];		}
		case Stats.AverageSpeed:		{	return statValues[(int)StatValues.AverageSpeed];		}
		case Stats.DesignersFired:		{	return statValues[(int)StatValues.DesignersFired];		}
		case Stats.GlobalDeaths:		{	return statValues[(int)StatValues.GlobalDeaths];		}
		case Stats.GlobalPlayers:		{	return statValues[(int)StatValues.GlobalPlayers];		}
		}
		return "unknown";
	}
	public string StatSecondValue(Stats stat)
	{
		// Only the five paired stats have a second value. Every other stat gets an empty string,
		// which UpdateTickerStat treats as nothing to append.
		switch (stat) 
		{
		case Stats.MostDeaths:			{	return statValues[(int)StatValues.MostDeathsAmount]; 		}
		case Stats.MostPlayed:			{	return statValues[(int)StatValues.MostPlayedAmount]; 		}
		case Stats.MostCompleted:		{	return statValues[(int)StatValues.MostCompletedAmount]; 		}
		case Stats.Fastest:				{	return statValues[(int)StatValues.FastestAmount]; 			}
		case Stats.Slowest:				{	return statValues[(int)StatValues.SlowestAmount]; 			}
		}
		return string.Empty;
	}

	public bool StatShouldBeShown( Stats stat )
	{
		// Some cases where we don't want to show the stat
		if (stat == Stats.CompletionTime && statValues [(int)StatValues.CompletionTime] == NA_STRING) {
			return false;
		} else if (stat == Stats.DesignersFired && statValues [(int)StatValues.DesignersFired] == NA_STRING) {
			return false;
		} else if (stat == Stats.GlobalDeaths) {
			if (statValues [(int)StatValues.GlobalDeaths] == NA_STRING || _globalDeaths < _totalDeaths) { // don't show if we haven't received the correct value from the service
				return false;
			}
		} else if (stat == Stats.GlobalPlayers && statValues [(int)StatValues.GlobalPlayers] == NA_STRING) {
			return false;
		}
		
		return true;
	}

	// SINGLE FUNCTION TO CALCULATE ALL STATS AT ONCE
	public void UpdateStats()
	{
		//////////////////////////
		////////////////////////// INITIALIZE COUNTERS

		int levelsTotal = 0;

		int levelsUnlocked = 0;

		int levelsCompleted = 0;
		// Counts completed levels whose file name matches one of the two listed names. The result
		// is reported as DesignersFired.
		int levelsOldFormat = 0;
		int levelsS = 0,
		levelsA = 0,
		levelsB = 0;
		
		// Each leader tracker keeps the stage and number of the winning level, later looked up
		// with GameGlobals.Instance.GetLevel. Hardest, fastest and slowest are reported as n/a
		// while their stage stays 0.
		int mostDeaths = 0;
		int mostDeathsLevel = 0;
		int mostDeathsStage = 0;
		
		int hardestStage = 0; 
		int hardestLevel = 0; 
		float hardestRatio = 0.0f;
		
		int mostCompletionsLevel = 0;
		int mostCompletionsStage = 0;
		int mostCompletions = 0;
		
		int mostPlaysLevel = 0;
		int mostPlaysStage = 0;
		int mostPlays = 0;
		
		int fastestLevel = 0;
		int fastestStage = 0;
		// Starts at LevelData.MAX_TIME and is compared with a strict less-than, so a completed
		// level whose time is still MAX_TIME is never picked as fastest.
		float fastestTime = LevelData.MAX_TIME;
		
		int slowestLevel = 0;
		int slowestStage = 0;
		float slowestTime = 0.0f;
		
		float completionTime = 0.0f;
		
		float totalPlayTimeFlt = 0.0f;
		int totalDeaths = 0;
		
		int timedLevels = 0;

		float fastestAverageTime = 0.0f;

		///////////////////////
		///////////////////////  LET'S GET BUSY
		foreach(LevelData data in GameGlobals.Instance.Levels)
		{
			levelsTotal++;
			
			// Locked levels add only to levelsTotal. Every other counter considers unlocked levels
			// only.
			if(data.PlayerUnlocked){
				levelsUnlocked++;
				
				int playerDeaths = data.PlayerDeaths;
				int playerCompletes = data.PlayerCompletes;
				int playerPlays = data.PlayerPlays;
				
				totalDeaths += playerDeaths;
				totalPlayTimeFlt += data.PlayTime;

				// The level with the most deaths ever
				if(playerDeaths > mostDeaths){
					mostDeathsStage = data.Stage;
					mostDeathsLevel = data.Number;
					mostDeaths = data.PlayerDeaths;
				}

				// The level with the most plays ever
				if(playerPlays > mostPlays){
					mostPlaysStage = data.Stage;
					mostPlaysLevel = data.Number;
					mostPlays = data.PlayerPlays;
				}
				
				// We cannot be completed and NOT unlocked
				if(playerCompletes > 0){
					
					float playerTime = data.PlayerTime;
					levelsCompleted++;
					completionTime += playerTime;
					
					// toughest level in the game
					if((float)playerDeaths / playerCompletes > hardestRatio){
						hardestStage = data.Stage;
						hardestLevel = data.Number;
						hardestRatio = (float)playerDeaths / playerCompletes;
					}
					
					// The level with the most completes ever
					if(playerCompletes > mostCompletions){
						mostCompletionsStage = data.Stage;
						mostCompletionsLevel = data.Number;
						mostCompletions = playerCompletes;
					}
					
					// Fastest level
					if(playerTime < fastestTime){
						fastestStage = data.Stage;
						fastestLevel = data.Number;
						fastestTime = playerTime;
					}
					
					// Slowest level
					if(playerTime > slowestTime &&
					   playerTime != LevelData.MAX_TIME){
						slowestStage = data.Stage;
						slowestLevel = data.Number;
						slowestTime = playerTime;
					}									

					// Levels still at MAX_TIME are left out of the average, which is divided by
					// timedLevels after the loop.
					if(playerTime != LevelData.MAX_TIME){
						fastestAverageTime += playerTime;
						timedLevels++;
					}
					
					// Ranks are cumulative: an S also counts as A and B, and an A also counts as
					// B. So levelsB is the number of levels at B or better.
					switch(data.Rank){
					case LevelData.PlayerRank.S: levelsS++; levelsA++; levelsB++; break;
					case LevelData.PlayerRank.A: levelsA++; levelsB++; break;
					case LevelData.PlayerRank.B: levelsB++; break;
					}

					if (data.FileName == "level_5" || data.FileName == "level_54")
						levelsOldFormat++;
				}
				else
				if(playerDeaths > hardestRatio){
					hardestStage = data.Stage;
					hardestLevel = data.Number;
					hardestRatio = playerDeaths;
				}
			}
		}
		
		if(timedLevels > 0)
			fastestAverageTime /= timedLevels;

		// unit: deaths per minute
		float deathsPerMinute = 0.0f;
		// Play time is divided by 60, so the summed PlayTime is in seconds. For example, 30 deaths
		// over 600 s gives 30 / 10 = 3.00. Zero deaths or zero time leave the rate at 0.
		if (totalPlayTimeFlt > 0.0f && totalDeaths > 0) {
			deathsPerMinute = totalDeaths / (totalPlayTimeFlt / 60.0f);
		}
		
		///////////////////////
		/////////////////////// COMPLETION
		
		statValues[(int)StatValues.PercentageComplete] = 		((float)(levelsCompleted + levelsS) / (levelsTotal * 2.0f) * 100).ToString("00.0") + "%";
		// Percentage complete gives equal weight to completing and S-ranking each level. With 10
		// levels, 6 completed and 2 at S, (6 + 2) / 20 * 100 = 40, giving "40.0%". Counts use
		// three digits, e.g. "006/010".
		statValues[(int)StatValues.SRanked] = 					levelsS.ToString("000") + "/" + (levelsTotal).ToString("000");
		statValues[(int)StatValues.ARanked] = 					levelsA.ToString("000") + "/" + (levelsTotal).ToString("000");
		statValues[(int)StatValues.BRanked] = 					levelsB.ToString("000") + "/" + (levelsTotal).ToString("000");
		statValues[(int)StatValues.Completed] = 				levelsCompleted.ToString("000") + "/" + (levelsTotal).ToString("000");
		statValues[(int)StatValues.Unlocked] = 					levelsUnlocked.ToString("000") + "/" + (levelsTotal).ToString("000");
		// Total completion time is the sum of the best times of completed levels. It is shown only
		// once every level is completed.
		if(levelsCompleted == levelsTotal){
			statValues[(int)StatValues.CompletionTime] = 		GameGlobals.FormatTimes(completionTime);
		} else {
			statValues[(int)StatValues.CompletionTime] = 		NA_STRING;
		}
			
		///////////////////////
		/////////////////////// RUN STATS
		
		if(totalPlayTimeFlt > 0.0f){
			// Play time and death rate are formatted only when some play time is recorded;
			// otherwise both are n/a.
			statValues[(int)StatValues.TotalPlayTime] =		 	GameGlobals.FormatTimes(totalPlayTimeFlt);
			statValues[(int)StatValues.DeathsPerMinute] = 		deathsPerMinute.ToString("00.00");
		}else{
			statValues[(int)StatValues.TotalPlayTime] =		 	NA_STRING;
			statValues[(int)StatValues.DeathsPerMinute] = 		NA_STRING;
		}
		// Kept as a number for the global-deaths comparison in StatShouldBeShown.
		_totalDeaths = totalDeaths;
		statValues[(int)StatValues.TotalDeaths] =		 		totalDeaths.ToString();
		
		///////////////////////
		/////////////////////// DEATHS STATS
		
		if(mostDeaths > 0){
			// Paired stats store the level string in the Level slot and a parenthesised count with
			// a localized suffix in the Amount slot. With no data, the level is n/a and the amount
			// is empty.
			statValues[(int)StatValues.MostDeathsLevel] = 		GameGlobals.Instance.GetLevel (mostDeathsStage, mostDeathsLevel).FormattedLevelString;
			statValues[(int)StatValues.MostDeathsAmount] =		"(" + mostDeaths + " " + I2.Loc.LocalizationManager.GetTermTranslation("ST_SUFFIX_DEATHS") + ")";
		} else {
			statValues[(int)StatValues.MostDeathsLevel] = 		NA_STRING;
			statValues[(int)StatValues.MostDeathsAmount] =		string.Empty;
		}
		
		if(hardestStage > 0){
			statValues[(int)StatValues.HardestLevel] = 			GameGlobals.Instance.GetLevel (hardestStage, hardestLevel).FormattedLevelString;
		} else {
			statValues[(int)StatValues.HardestLevel] = 			NA_STRING;
		}
		
		///////////////////////
		/////////////////////// TRY STATS
		
		if(mostPlays > 0){
			statValues[(int)StatValues.MostPlayedLevel] = 		GameGlobals.Instance.GetLevel (mostPlaysStage, mostPlaysLevel).FormattedLevelString;
			statValues[(int)StatValues.MostPlayedAmount] =		"(" + mostPlays + " " + I2.Loc.LocalizationManager.GetTermTranslation("ST_SUFFIX_PLAYS") + ")";
		} else {
			statValues[(int)StatValues.MostPlayedLevel] = 		NA_STRING;
			statValues[(int)StatValues.MostPlayedAmount] =		string.Empty;
		}
		
		if(mostCompletions > 0){
			statValues[(int)StatValues.MostCompletedLevel] = 	GameGlobals.Instance.GetLevel (mostCompletionsStage, mostCompletionsLevel).FormattedLevelString;
			statValues[(int)StatValues.MostCompletedAmount] =	"(" + mostCompletions + " " + I2.Loc.LocalizationManager.GetTermTranslation("ST_SUFFIX_FINISHES") + ")";
		} else {
			statValues[(int)StatValues.MostCompletedLevel] = 	NA_STRING;
			statValues[(int)StatValues.MostCompletedAmount] =	string.Empty;
		}	
		
		/////////////////////// 
		///////////////////////  SPEED
		
		if(fastestStage > 0){
			statValues[(int)StatValues.FastestLevel] = 		GameGlobals.Instance.GetLevel (fastestStage, fastestLevel).FormattedLevelString;
			statValues[(int)StatValues.FastestAmount] =			"(" + GameGlobals.FormatTimes(fastestTime) + ")";
		} else {
			statValues[(int)StatValues.FastestLevel] = 		NA_STRING;
			statValues[(int)StatValues.FastestAmount] =			string.Empty;
		}
			
		if(slowestStage > 0){
			statValues[(int)StatValues.SlowestLevel] = 		GameGlobals.Instance.GetLevel (slowestStage, slowestLevel).FormattedLevelString;
			statValues[(int)StatValues.SlowestAmount] =			"(" + GameGlobals.FormatTimes(slowestTime) + ")";
		} else {
			statValues[(int)StatValues.SlowestLevel] = 		NA_STRING;
			statValues[(int)StatValues.SlowestAmount] =			string.Empty;
		}	
		
		if(timedLevels > 0){
			statValues[(int)StatValues.AverageSpeed] = 			GameGlobals.FormatTimes(fastestAverageTime);
		}else{
			statValues[(int)StatValues.AverageSpeed] = 			NA_STRING;
		}
		
		if(levelsOldFormat > 0){
			statValues[(int)StatValues.DesignersFired] = 			levelsOldFormat.ToString("000");
		}else{
			statValues[(int)StatValues.DesignersFired] = 			NA_STRING;
		}
		
		// Global figures are set to n/a on every call, which keeps them hidden by
		// StatShouldBeShown.
		statValues[(int)StatValues.GlobalDeaths] = 				NA_STRING;
		statValues[(int)StatValues.GlobalPlayers] = 			NA_STRING;
	}
}

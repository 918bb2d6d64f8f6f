/// <summary>
/// State of the running battle: flags, money and counters. It outlives scenes; InitBattle resets it
/// for each battle. Views remove their own handlers in OnDestroy, so reset keeps the handlers.
/// </summary>
public class GameSession
{
	public static GameSession instance = new GameSession();

	public const int START_MONEY = 500;

	public delegate void SessionDelegate();
	public SessionDelegate onMomeyChange;
	public SessionDelegate onLose;

	public bool isStart;
	public bool isWin;
	public bool isSkillChoosed;
	public int killEnemey;
	public int loseUnits;
	public int useSKills;
	/// <summary>
	/// Waves in a row that ended without a lost building; EnemeyWaveManager counts it.
	/// </summary>
	public int noLoseWaveNum;

	bool _isLose;
	int _money = START_MONEY;

	/// <summary>
	/// Turning it on raises onLose once.
	/// </summary>
	public bool isLose
	{
		get { return _isLose; }
		set
		{
			bool lost = value && !_isLose;
			_isLose = value;
			if (lost && onLose != null)
			{
				onLose();
			}
		}
	}

	public int money
	{
		get { return _money; }
		set
		{
			_money = value;
			if (onMomeyChange != null)
			{
				onMomeyChange();
			}
		}
	}

	/// <summary>
	/// Called before any Start of the battle scene reads the session, so no event is raised here:
	/// the views read the values when they subscribe.
	/// </summary>
	public void reset()
	{
		isStart = false;
		_isLose = false;
		isWin = false;
		isSkillChoosed = false;
		killEnemey = 0;
		loseUnits = 0;
		useSKills = 0;
		noLoseWaveNum = 0;
		_money = START_MONEY;
	}

	public SessionData getData()
	{
		SessionData data = new SessionData();
		data._killEnemey = killEnemey;
		data.loseUnits = loseUnits;
		data.useSKills = useSKills;
		data.money = money;
		data.noLoseWaveNum = noLoseWaveNum;
		return data;
	}

	/// <summary>
	/// A save is made after skills were chosen, so a loaded battle counts them as chosen.
	/// </summary>
	public void rebuild(SessionData data)
	{
		killEnemey = data._killEnemey;
		loseUnits = data.loseUnits;
		useSKills = data.useSKills;
		noLoseWaveNum = data.noLoseWaveNum;
		money = data.money;
		isSkillChoosed = true;
	}
}

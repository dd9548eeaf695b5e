/// <summary>
/// Базовый класс для серверных DTO-шек, с шаблонными методами
/// </summary>
public abstract class DTO 
{
	protected SimpleJSON.JSONNode _node;		// храним оригинал ответа

	/// <summary>
	/// Assigns nothing; every subclass shown calls one Parse overload from its constructor, and
	/// that call is what assigns _node.
	/// </summary>
	protected DTO()
	{
	}

	/// <summary>
	/// A no-op here; subclasses override the overload that matches their input, so calling the
	/// other overload on them leaves every field untouched.
	/// </summary>
	public virtual void Parse(string value)
	{
	}

	/// <summary>
	/// A no-op here; RoomListDTO, UserProfileDTO and PrepareGameDTO override the string overload
	/// instead, so this one does nothing on them.
	/// </summary>
	public virtual void Parse(SimpleJSON.JSONNode node)
	{
	}

	/// <summary>
	/// Echoes the stored response and needs _node, which only a Parse override assigns.
	/// </summary>
	public override string ToString()
	{
		return _node.ToString();
	}

	public string ToString(string aPrefix)
	{
		return _node.ToString(aPrefix);
	}
}

/// <summary>
/// Ответ об списке комнат на сервере
/// </summary>
public class RoomListDTO : DTO 
{
	public System.Collections.Generic.List<RoomInfo> Rooms;			// список комнат

	public RoomListDTO(string value)
	{
		Parse (value);
	}

	/// <summary>
	/// Rebuilds Rooms from scratch on each call, adding one RoomInfo per element of the data array
	/// in the order the server sent them.
	/// </summary>
	public override void Parse (string value)
	{ 
		// парсим
		_node = SimpleJSON.JSONNode.Parse (value);					
		Rooms = new System.Collections.Generic.List<RoomInfo>();		

		// заполняем комнатами
		int count = _node["data"].Count;
		for (int i = 0; i < count; ++i) 
		{
			RoomInfo item = new RoomInfo (_node ["data"] [i]);

			Rooms.Add (item);
		}			
	}
}

/// <summary>
/// Ответ с данными о пользователе
/// </summary>
public class UserProfileDTO : DTO
{
	public UserProfile UserProfile; 		// профиль игрока

	public UserProfileDTO (string value)
	{
		Parse (value);
	}

	public override void Parse (string value)
	{
		_node = SimpleJSON.JSONNode.Parse (value);

		// The raw string, not _node, is handed to UserProfile, so the response text is parsed a
		// second time there.
		UserProfile = new UserProfile (value);
	}
}

/// <summary>
/// Ответ об подтверждении начала новой игры
/// </summary>
public class PrepareGameDTO : DTO
{
	public string Error;										// текст ошибки, если была
	public string GameId;										// id игры
	public GameState GameState;									// состояние игры
	public string UserName;										// имя пользователя
	public int Position;										// позиция в игре
	public System.Collections.Generic.List<UserItem> UserList;	// список игроков

	public PrepareGameDTO (string value)
	{
		Parse (value);
	}

	public override void Parse (string value)
	{
		_node = SimpleJSON.JSONNode.Parse (value);

		// When an error key is present, only Error is filled: GameId, UserName and UserList stay
		// null and GameState and Position keep their default values, so a caller must check Error
		// before using them.
		if (_node ["error"] != null) 
		{
			Error = _node ["error"].Value;
		}
		else 
		{
			GameId = _node ["gameid"].Value;
			GameState = (GameState)_node ["gamestate"].AsInt;
			UserName = _node ["username"].Value;
			Position = _node ["position"].AsInt;
			UserList = new System.Collections.Generic.List<UserItem> ();

			// The userlist Count is re-read on every pass; order is kept, so UserList[i] matches
			// the i-th entry the server sent.
			for (int i = 0; i < _node["userlist"].Count; i++) 
			{
				UserItem item = new UserItem (_node ["userlist"] [i]);

				UserList.Add (item);
			}
		}
	}
}

/// <summary>
/// Ответ со всеми данными об игре
/// </summary>
public class UpdateGameDTO : DTO
{
	public string GameId;												// id игры
	public GameState GameState;											// состояние игры
	public int Position;												// позиция в игре
	public System.Collections.Generic.List<UserItem> UserList;			// данные об игроках в игре
	public bool Short;													// уширенная колода или нет
	public GameRules Rules;												// правила игры
	public int GamePhase;												// стадия игры (флеш, рынок и тд)
	public int GameLeader;												// ведущий (тот кто сдает)
	public bool Split;													// игра разведена

	// key = user.Position([1;4]), value = number
	public System.Collections.Generic.Dictionary<int, int> Orders;
	// key = user.Position([1;4]), value = number
	public System.Collections.Generic.Dictionary<int, int> Takens;
	// 0 - free, 1 - busy
	public int[] OrdersAvailable;										// доступные заказы
	// value = user.Position([1;4])
	public int[] WonList;												// список взяток
	public int WaitFor;													// кого ждем

	// cards
	public System.Collections.Generic.List<CardValue> Deck;				// cписок карт в колоде
	public System.Collections.Generic.List<CardValue> Hands;			// cписок карт на руках
	public System.Collections.Generic.List<CardValue> Table;			// cписок карт на столе
	public System.Collections.Generic.List<CardValue> LastTrick;		// cписок взятки в стопке
	public System.Collections.Generic.List<CardValue> TricksAvailable;	// cписок доступных на ход карт
	
	public System.Collections.Generic.List<ScoreLine> ScoreList;		// заполненная таблица очков всех сыгранных раундов

	/// <summary>
	/// Карта по которой определяется козырь
	/// </summary>
	public CardValue Trump;
	/// <summary>
	/// Масть козыря
	/// </summary>
	public CardSuit TrumpSuit;
	/// <summary>
	/// Первая карта, открывающая туз.
	/// </summary>
	public CardValue FirstCardOnAce;

	/// <summary>
	/// check confirm?
	/// </summary>
	public System.Collections.Generic.Dictionary<string,bool> Confirm;

	/// <summary>
	/// Takes an already parsed node rather than a string; Parse expects all game data under its
	/// "message" key.
	/// </summary>
	public UpdateGameDTO (SimpleJSON.JSONNode node)
	{
		Parse (node);
	}

	public override void Parse (SimpleJSON.JSONNode node)
	{
		// парсим ответ
		_node = node;

		// выставляем значения по умолчанию
		Short = false;
		Rules = GameRules.Classic;
		GamePhase = 1;
		GameLeader = 1;
		Split = false;
		// Collections are recreated on every Parse, so a reused instance carries nothing over from
		// an earlier message, and the early return below still leaves them empty rather than null.
		Orders = new System.Collections.Generic.Dictionary<int, int>();
		Takens = new System.Collections.Generic.Dictionary<int, int>();
		OrdersAvailable = new int[0];
		WonList = new int[0];
		WaitFor = 0;
		Deck = new System.Collections.Generic.List<CardValue> ();
		Hands = new System.Collections.Generic.List<CardValue> ();
		Table = new System.Collections.Generic.List<CardValue> ();
		TricksAvailable = new System.Collections.Generic.List<CardValue> ();
		LastTrick = new System.Collections.Generic.List<CardValue> ();
		ScoreList = new System.Collections.Generic.List<ScoreLine> ();
		Confirm = new System.Collections.Generic.Dictionary<string, bool> ();

		// заполняем данные
		GameId = _node ["message"] ["gameid"].Value;
		GameState = (GameState)_node ["message"] ["gamestate"].AsInt;
		Position = _node ["message"] ["position"].AsInt;

		if (_node ["message"] ["short"] != null) 
		{
			Short = _node ["message"] ["short"].AsBool;
		}

		if (_node ["message"] ["gametype"] != null) 
		{
			Rules = (GameRules)_node ["message"] ["gametype"].AsInt;
		}

		if (_node ["message"] ["gameleader"] != null) 
		{
			GameLeader = _node ["message"] ["gameleader"].AsInt;
		}

		if (_node ["message"] ["gamephase"] != null) 
		{
			GamePhase = _node ["message"] ["gamephase"].AsInt;
		}

		if (_node ["message"] ["split"] != null) 
		{
			Split = _node ["message"] ["split"].AsBool;
		}

		UserList = new System.Collections.Generic.List<UserItem> ();
		for (int i = 0; i < _node["message"]["userlist"].Count; i++) 
		{
			UserItem item = new UserItem(_node["message"]["userlist"][i]);
			UserList.Add(item);
		}

		// Only uids that appear in userlist are looked up in confirm, so extra confirm keys are
		// ignored; a uid listed twice in userlist would make Confirm.Add throw.
		if (_node ["message"] ["confirm"] != null) 
		{
			for (int i = 0; i < _node ["message"] ["userlist"].Count; ++i) 
			{
				string uid = _node ["message"] ["userlist"] [i] ["uid"].Value;

				if (_node ["message"] ["confirm"] [uid] != null) 
				{
					Confirm.Add (uid, _node ["message"] ["confirm"] [uid].AsBool);
				}
			}
		}

		// At or below None there is no round in progress, so orders, tricks, trump, score table
		// and cards keep the empty defaults set above.
		if (GameState <= GameState.None)
			return;

		if (_node ["message"] ["orders"] != null) 
		{
			// заполняем данные о заказах игроков
			for (int i = 1; i <= GameConstants.PlayersCount; i++) 
			{
				// Orders are keyed by the position as a string, "1" up to PlayersCount; a position
				// without a key is simply absent from the dictionary rather than mapped to 0.
				if (_node ["message"] ["orders"] [i.ToString ()] != null) 
				{
					Orders.Add (i, _node ["message"] ["orders"] [i.ToString ()].AsInt);
				}
			}
		}

		// Each entry of won is the position that took one trick, so Takens is a tally: won [2,3,2]
		// gives WonList {2,3,2} and Takens {2:2, 3:1}.
		if (_node ["message"] ["won"] != null) 
		{
			int count = _node ["message"] ["won"].Count;
			WonList = new int[count];
			for (int i = 0; i < count; ++i) 
			{
				int position = _node ["message"] ["won"] [i].AsInt;
				WonList [i] = position;
				// number = user.Position([1;4])
				if (Takens.ContainsKey (position)) 
				{
					Takens [position] = Takens [position] + 1;
				}
				else 
				{
					Takens.Add (position, 1);
				}
			}
		}

		if (_node ["message"] ["wait_for"] != null) 
		{
			WaitFor = _node ["message"] ["wait_for"].AsInt;
		}		

		// One flag per order value, 0 meaning free and 1 busy, copied in server order.
		if (_node ["message"] ["orders_available"] != null) 
		{
			int count = _node ["message"] ["orders_available"].Count;
			OrdersAvailable = new int[count];
			for (int i = 0; i < count; ++i) 
			{
				OrdersAvailable [i] = _node ["message"] ["orders_available"] [i].AsInt;
			}
		}

		if (_node ["message"] ["trump"] != null) 
		{
			string trumpCode = _node ["message"] ["trump"].Value;
			// A trump of "0" means no trump is set, leaving TrumpSuit and Trump at their defaults;
			// any other text goes through Enum.Parse, which throws if it is neither a CardSuit
			// name nor a number.
			if (!trumpCode.Equals ("0")) 
			{
				TrumpSuit = (CardSuit)System.Enum.Parse (typeof(CardSuit), trumpCode);
				if (_node ["message"] ["trumprank"] != null && !_node ["message"] ["trumprank"].Value.Equals("0")) 
				{
					string rank = _node ["message"] ["trumprank"].Value;

					// Builds the trump card from rank and suit alone with placement 13, the same
					// placement the cards loop uses for the trump; since cards are parsed later, a
					// card with status 13 there replaces this one.
					Trump = new CardValue ("null", 13, rank, trumpCode, 1, 0, "I");
				}
			}
		}

		if (_node ["message"] ["table"] != null) 
		{
			int count = _node ["message"] ["table"].Count;
			for (int i = 0; i < count; ++i) 
			{
				// Only rows holding key "5" become ScoreLines; rows without it are skipped
				// entirely, so ScoreList can have fewer rows than the table.
				if (_node ["message"] ["table"] [i] ["5"] != null)
				{
					ScoreLine line = new ScoreLine (_node ["message"] ["table"] [i]);
					ScoreList.Add (line);
				}
			}
		}

		if (_node ["message"] ["tricks_available"] != null) 
		{
			SimpleJSON.JSONNode tricksNode = _node ["message"] ["tricks_available"];

			// Cards the player may play now; missing colour and option default to 0 and a missing
			// option_suit to "0", the same defaults the cards loop uses.
			foreach (SimpleJSON.JSONNode child in tricksNode.Children) 
			{
				string key = child ["id"].Value;
                int placement = child["status"].AsInt;
				string rank = child ["rank"].Value;
				string suit = child ["suit"].Value;
                int colour = child ["colour"] != null ? child ["colour"].AsInt : 0;
                int option = child["option"] != null ? child["option"].AsInt : 0;
                string option_suit = child["option_suit"] != null ? child["option_suit"].Value : "0";
                
				CardValue value = new CardValue (key, placement, rank, suit, colour,option, option_suit);
				TricksAvailable.Add (value);
			}
		}

		if (_node ["message"] ["cards"] != null) 
		{
			int count = _node ["message"] ["cards"].Count;
			for (int i = 0; i < count; ++i) 
			{
				string key = _node ["message"] ["cards"] [i] ["id"].Value;
				int placement = _node ["message"] ["cards"] [i] ["status"].AsInt;
				string rank = _node ["message"] ["cards"] [i] ["rank"].Value;
				string suit = _node ["message"] ["cards"] [i] ["suit"].Value;
				int colour = _node ["message"] ["cards"] [i] ["colour"] != null ? _node ["message"] ["cards"] [i] ["colour"].AsInt : 0;
                int option = _node["message"]["cards"][i]["option"] != null ? _node["message"]["cards"][i]["option"].AsInt : 0;
                string option_suit = _node["message"]["cards"][i]["option_suit"] != null ? _node["message"]["cards"][i]["option_suit"].Value : "0";

				CardValue value = new CardValue (key, placement, rank, suit, colour,option, option_suit);
				// Status picks the pile: 0 deck, 1 to 4 hands, 5 to 8 table, 9 to 12 last trick,
				// 13 trump, 14 first card on ace; a value above 14 is dropped. For example, status
				// 6 lands in Table.
				if (placement == 0)
					Deck.Add (value);
				else if (placement <= 4)
					Hands.Add (value);
				else if (placement <= 8)
					Table.Add (value);
				else if (placement <= 12)
					LastTrick.Add (value);
				else if (placement == 13) 
					Trump = value;
				else if (placement == 14)
					FirstCardOnAce = value;
			}
		}
    }
}

/// <summary>
/// Запрос о начале игры (?)
/// </summary>
public class ReadyCardsDTO : DTO
{
	public string GameId;									// id игры
	public GameState GameState;								// состояние игры
	public int GamePhase;									// стадия игры

	public ReadyCardsDTO (SimpleJSON.JSONNode node)
	{
		Parse (node);
	}

	public override void Parse (SimpleJSON.JSONNode node)
	{
		_node = node;
		// Reads only state, id and phase from "message"; everything else in the node is kept only
		// in _node for ToString.
		GameState = (GameState)_node ["message"] ["gamestate"].AsInt;
		GameId = _node ["message"] ["gameid"].Value;
		GamePhase = _node ["message"] ["gamephase"].AsInt;		
	}
}

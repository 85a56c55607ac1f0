// Stand-in for the game's server: its in-memory data and the rules of each operation.
using System.Security.Cryptography;

namespace GameServer
{
    public class User
    {
        public string Phone;
        public string Password;
        public string OpenId;
        public string AndroidId;
        public string Name;
        public int Tips = 3;
        public int Wins;
        public int[] Passed = new int[6];
        public bool Adult;
    }

    public class Room
    {
        public string Code;
        public string Difficulty;
        public User Owner;
        public User Guest;
        public int[] Numbers;
        public DateTime StartedAt;
        public Dictionary<User, (int solved, int surplus)> Progress = new Dictionary<User, (int, int)>();
        public User Winner;
        public bool TimedOut;
    }

    public class Store
    {
        readonly TimeSpan matchTime;
        readonly List<User> users = new List<User>();
        readonly Dictionary<string, User> tokens = new Dictionary<string, User>();
        readonly Dictionary<string, Room> rooms = new Dictionary<string, Room>();
        readonly object gate = new object();

        public Store(TimeSpan matchTime)
        {
            this.matchTime = matchTime;
        }

        public static object Ok(object data)
        {
            return new { code = 200, message = "ok", data };
        }

        public static object Refuse(int code, string message)
        {
            return new { code, message, data = new { } };
        }

        public object Locked(Func<object> action)
        {
            lock (gate)
            {
                try
                {
                    return action();
                }
                catch (Exception e) when (e is KeyNotFoundException || e is FormatException || e is NullReferenceException)
                {
                    return Refuse(400, "请求参数错误");
                }
            }
        }

        public User UserOf(string token)
        {
            lock (gate)
            {
                return tokens.GetValueOrDefault(token);
            }
        }

        string NewToken(User user)
        {
            string token = Convert.ToHexString(RandomNumberGenerator.GetBytes(16));
            tokens[token] = user;
            return token;
        }

        object SignIn(User user)
        {
            return Ok(new { token = NewToken(user) });
        }

        User FindOrAdd(Func<User, bool> match, Func<User> create)
        {
            User user = users.FirstOrDefault(match);
            if (user == null)
            {
                user = create();
                users.Add(user);
            }
            return user;
        }

        public object Register(string phone, string password, string again, string email)
        {
            if (phone.Length != 11 || !phone.All(char.IsDigit))
            {
                return Refuse(400, "手机号格式错误");
            }
            if (users.Any(u => u.Phone == phone))
            {
                return Refuse(400, "该手机号已注册");
            }
            if (password != again)
            {
                return Refuse(400, "两次密码输入不一致");
            }
            users.Add(new User { Phone = phone, Password = password, Name = phone.Substring(0, 3) + "****" + phone.Substring(7) });
            return Ok(new { });
        }

        /// <summary>
        /// password is MD5(registered password + salt); activate is MD5(time + phone + salt) with
        /// the time inserted at 13.
        /// </summary>
        public object Login(string phone, string password, string activate, string salt)
        {
            User user = users.FirstOrDefault(u => u.Phone == phone);
            if (user == null || password != GameServerHost.Md5(user.Password + salt))
            {
                return Refuse(400, "账号或密码错误");
            }
            string time = activate.Length > 32 ? activate.Substring(13, activate.Length - 32) : "";
            if (time == "" || activate.Remove(13, time.Length) != GameServerHost.Md5(time + phone + salt))
            {
                return Refuse(400, "激活码错误");
            }
            return SignIn(user);
        }

        /// <summary>
        /// Stands in for WeChat's exchange of a code for an openid.
        /// </summary>
        public object WeChatLogin(string code, string openId)
        {
            // The openid is made from the code here, so each new code gives a new user. WeChat
            // gives one openid per user and app, whatever the code.
            openId = string.IsNullOrEmpty(openId) ? "wx_" + code : openId;
            User user = FindOrAdd(u => u.OpenId == openId, () => new User { OpenId = openId, Name = "微信用户" + code.Substring(Math.Max(0, code.Length - 4)) });
            return Ok(new { token = NewToken(user), openid = openId });
        }

        public object DeviceLogin(string androidId)
        {
            if (androidId == "" || !androidId.All(ch => char.IsAsciiLetterOrDigit(ch) || ch == '.' || ch == '-' || ch == '_'))
            {
                return Refuse(400, "设备号无效");
            }
            return SignIn(FindOrAdd(u => u.AndroidId == androidId, () => new User { AndroidId = androidId, Name = "玩家" + GameServerHost.Md5(androidId).Substring(0, 4) }));
        }

        public object LocalLogin(string openId, string nickName)
        {
            return SignIn(FindOrAdd(u => u.OpenId == openId, () => new User { OpenId = openId, Name = nickName }));
        }

        public object MarkAdult(string id)
        {
            lock (gate)
            {
                List<User> found = users.Where(u => id == u.Phone || id == u.OpenId || id == u.AndroidId).ToList();
                found.ForEach(u => u.Adult = true);
                return found.Count > 0 ? Ok(new { }) : Refuse(404, "没有该用户");
            }
        }

        public object Info(User u)
        {
            return Ok(new { username = u.Name, tipcount = u.Tips, wincount = u.Wins, passgates = u.Passed });
        }

        public object UseTip(User u)
        {
            u.Tips = Math.Max(0, u.Tips - 1);
            return Ok(new { tipcount = u.Tips });
        }

        public object WatchAdv(User u)
        {
            u.Tips += 3;
            return Ok(new { tipcount = u.Tips });
        }

        public object PassGate(User u, string chapter, string gate)
        {
            if (!int.TryParse(chapter, out int z) || !int.TryParse(gate, out int g) || z < 1 || z > 6 || g < 1 || g > 240)
            {
                return Refuse(400, "关卡不存在");
            }
            u.Passed[z - 1] = Math.Max(u.Passed[z - 1], g);
            return Ok(new { passgates = u.Passed });
        }

        public object AddWin(User u)
        {
            u.Wins++;
            return Ok(new { wincount = u.Wins });
        }

        /// <summary>
        /// The ten with the highest counts above zero, and the caller's rank among all users.
        /// </summary>
        public object Rank(User u, Func<User, int> count, string avatar)
        {
            var list = users.Where(x => count(x) > 0).OrderByDescending(count).Take(10)
                .Select((x, i) => new { rankIndex = i + 1, count = count(x), username = x.Name, headurl = avatar }).ToList();
            return Ok(new { list, rank = (users.Count(x => count(x) > count(u)) + 1).ToString() });
        }

        /// <summary>
        /// An empty roomcode joins another user's waiting room of the difficulty or opens one; a
        /// roomcode asks how that room stands.
        /// </summary>
        public object Match(User u, string code, string difficulty)
        {
            Room room;
            if (string.IsNullOrEmpty(code))
            {
                foreach (Room old in rooms.Values.Where(r => r.Owner == u && r.Guest == null).ToList())
                {
                    rooms.Remove(old.Code);
                }
                room = rooms.Values.FirstOrDefault(r => r.Guest == null && r.Difficulty == difficulty);
                if (room == null)
                {
                    room = new Room { Code = Convert.ToHexString(RandomNumberGenerator.GetBytes(4)), Difficulty = difficulty, Owner = u };
                    rooms[room.Code] = room;
                }
                else
                {
                    room.Guest = u;
                    room.Numbers = Enumerable.Range(0, 10).Select(_ => RandomNumberGenerator.GetInt32(1, 25)).ToArray();
                    room.StartedAt = DateTime.UtcNow;
                }
            }
            else if (!rooms.TryGetValue(code, out room) || (room.Owner != u && room.Guest != u))
            {
                return Refuse(404, "房间不存在");
            }
            if (room.Guest == null)
            {
                return Ok(new { roomcode = room.Code, status = 0 });
            }
            User other = room.Owner == u ? room.Guest : room.Owner;
            return Ok(new { roomcode = room.Code, status = 1, listcalc = room.Numbers, username = other.Name });
        }

        /// <summary>
        /// A waiting room is removed; a matched one can't be cancelled (999).
        /// </summary>
        public object Cancel(User u, string code)
        {
            if (rooms.TryGetValue(code ?? "", out Room room) && room.Owner == u)
            {
                if (room.Guest != null)
                {
                    return Refuse(999, "已匹配成功，无法取消");
                }
                rooms.Remove(code);
            }
            return Ok(new { });
        }

        public object Send(User u, string code, string surplus, string solved)
        {
            if (!rooms.TryGetValue(code ?? "", out Room room) || room.Guest == null || (room.Owner != u && room.Guest != u))
            {
                return Refuse(404, "房间不存在");
            }
            room.Progress[u] = (int.Parse(solved), int.Parse(surplus));
            if (room.Winner == null && !room.TimedOut && room.Progress[u].solved >= 10)
            {
                SetWinner(room, u, false);
            }
            return Ok(new { });
        }

        /// <summary>
        /// The opponent's progress and how the fight stands for the caller: 0 on, 1 won, 2 lost
        /// (the other reached ten first), 3 lost at time-out.
        /// </summary>
        public object Get(User u, string code)
        {
            if (!rooms.TryGetValue(code ?? "", out Room room) || room.Guest == null || (room.Owner != u && room.Guest != u))
            {
                return Refuse(404, "房间不存在");
            }
            User other = room.Owner == u ? room.Guest : room.Owner;
            var mine = room.Progress.GetValueOrDefault(u);
            var theirs = room.Progress.GetValueOrDefault(other);
            if (room.Winner == null && !room.TimedOut && DateTime.UtcNow - room.StartedAt >= matchTime)
            {
                int order = mine.solved != theirs.solved ? mine.solved.CompareTo(theirs.solved) : mine.surplus.CompareTo(theirs.surplus);
                SetWinner(room, order > 0 ? u : order < 0 ? other : null, true);
            }
            int status = room.Winner == u ? 1 : room.TimedOut ? 3 : room.Winner != null ? 2 : 0;
            return Ok(new { alreadys = theirs.solved, status });
        }

        void SetWinner(Room room, User winner, bool timedOut)
        {
            room.Winner = winner;
            room.TimedOut = timedOut;
            if (winner != null)
            {
                winner.Wins++;
            }
        }

        public object AddAdvert(User u, string posId, string type, string network)
        {
            Console.WriteLine("[server] ad shown: " + posId + " type " + type + " network " + network + " for " + u.Name);
            return Ok(new { });
        }

        public object CloseAdvert(User u)
        {
            Console.WriteLine("[server] ad closed for " + u.Name);
            return Ok(new { });
        }
    }
}

/*
 * Builds, saves and runs a grid maze of platforms that the player uncovers one tile at a time.
 * Initialize picks the maze config, places a start tile, then either generates the layout with
 * DrawingMaze or rebuilds it from a PlayerPrefs string with RecoverMaze. Each tile is a MazeNode
 * in mazeMap, and its id decides what stepping on it does. A tap goes to Move, which starts
 * IPlaySwitchEffect; Update then slides the player, and IStartMoving runs the tile's event. The
 * fields x and y are shared along that whole path, and DestroyNodeObject relies on them to clear
 * the tile and rewrite the saved record.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Cloud;
using YH;
using System.Linq;
using DG.Tweening;
using UnityEngine.SceneManagement;

namespace Valmevia
{
    public class MainManager : MonoSingleton<MainManager>
    {
        #region 变量
        //是否重启
        public bool restart = false;
        //主窗口
        Cloud.MainWindow mainWindow = null;
        public Cloud.MainWindow MainWindow
        {
            get { return mainWindow; }
            set { mainWindow = value; }
        }
        /// <summary>
        /// Grid cell of the start tile. Every platform is placed at (cell - center) * 3, so the
        /// start tile sits at the root's origin.
        /// </summary>
        public Vector2 center;  // 迷宫中心
        /// <summary>
        /// Grid cell the player stands on. It is updated after box, shop and battle tiles, and
        /// SetAroundVisible reads it through DisperseSmoke.
        /// </summary>
        public Vector2 currPosition;
        /// <summary>
        /// Indexed [x, y] with x below size.length and y below size.width. The id marks the tile
        /// kind: -2 means no tile, -1 means the start or a cleared tile, 1001/1002/1003 mean box,
        /// shop and diamond, and any other value is a monster or boss id.
        /// </summary>
        MazeNode[,] mazeMap;    // 迷宫地图
        Size size;
        MazeEvent mazeEvent;
        //迷宫属性
        MazeAttribute mazeAttribute;
        public MazeAttribute MazeAttribute
        {
            get { return mazeAttribute; }
        }

        public int CurrentLevel
        {
            get
            {
                return ConfigInterface.Instance.currLevel;
            }
            set
            {
                ConfigInterface.Instance.currLevel = value;
            }
        }

        /// <summary>
        /// Resources folder for the root, box, shop and diamond prefabs. It is set in Initialize
        /// before any Create method reads it.
        /// </summary>
        string path;
        Transform mazeRoot = null;
        GameObject player = null;
        Vector3 playerRotation;
        Vector3 monsterRotation;
        Quaternion monsterRotationQuaternion;
        /// <summary>
        /// Bounding box, in grid cells, of every placed tile. Initialize uses it to center mazeRoot
        /// on the maze.
        /// </summary>
        int maxX;
        int maxY;
        int minX;
        int minY;
        /// <summary>
        /// Count of boss, box, diamond and shop tiles. DrawingMaze subtracts it from size.number so
        /// the normal monsters fill the rest.
        /// </summary>
        int extraEventsNum;
        /// <summary>
        /// Copied from the entered tile just before a battle starts, so the fight side can read it.
        /// </summary>
        public string isBoss;
        GameObject mazeRootObject = null;
        /// <summary>
        /// Sums of the event weights split into monsters and bosses. They are the upper bounds of
        /// the weighted rolls in DrawingMaze.
        /// </summary>
        int totalMonsterProbability = 0;
        int totalBossProbability = 0;
        /// <summary>
        /// 迷宫索引
        /// </summary>
        int MazeIndex;

        // 当前迷宫索引
        public int mazeIndex
        {
            get { return MazeIndex; }
            set
            {
                MazeIndex = value;
                PlayerPrefs.SetInt("mazeIndex", MazeIndex);
            }
        }

        public Cloud.Click click;
        public CameraController cameraController = null;

        // 迷宫根节点
        string MazeRootStr;
        /// <summary>
        /// Serialized layout, stored under the PlayerPrefs key "mazeRoot". Each record is
        /// "x,y,id,isBoss|", so the text always ends with '|' when it is not empty.
        /// </summary>
        string mazeRootStr
        {
            get { return MazeRootStr; }
            set { MazeRootStr = value; }
        }

        /// <summary>
        /// Per-move state. distance and unit hold the offset to the target and that offset divided
        /// by moveTime, which gives a speed in units per second.
        /// </summary>
        Vector3 distance = Vector3.zero;
        Vector3 targetPosition = new Vector3();
        Vector3 unit = Vector3.zero;
        float timer = 0;
        bool isMoving = false;

        /// <summary>
        /// Target cell of the current move. Move sets it, and IStartMoving and DestroyNodeObject
        /// read it later, so a second move must not change it mid-way.
        /// </summary>
        int x = 0;
        int y = 0;
        /// <summary>
        /// hasStarted lets IPlaySwitchEffect run its body once per move. hasReached makes Update
        /// start IStartMoving only once when the timer runs out.
        /// </summary>
        bool hasReached = false;
        bool hasStarted = false;
        /// <summary>
        /// Seconds the slide takes. It is both the length of the timer and the divisor that turns
        /// distance into speed.
        /// </summary>
        float moveTime = 0.3f;

        /// <summary>
        /// Guards the scene change in IStartMoving so it happens once per arrival. Move resets it.
        /// </summary>
        bool changeCompelete=false;
        /// <summary>
        /// Input gate: Move closes it, and every exit of IStartMoving opens it again.
        /// </summary>
        bool eventSystem = true;
        #endregion

        #region MazeNode
        /// <summary>
        /// One grid cell. go is the tile's container, plat is its lit platform child, shadow is the
        /// dim cover shown until the tile is revealed, and monsterModel is the model that sits on
        /// the tile.
        /// </summary>
        public struct MazeNode
        {
            public bool isVisible;
            public string isBoss;

            bool accessible;


            public GameObject go;
            public GameObject shadow;
            public GameObject monsterModel;
            public GameObject plat;
            public int id;
            /// <summary>
            /// A cell counts as a free slot for a new tile only when it has no GameObject yet.
            /// Placing a tile therefore removes it from later random picks even if the flag is
            /// still true.
            /// </summary>
            public bool Accessible
            {
                get
                {
                    if (this.go != null) return false;
                    else return accessible;
                }
                set { accessible = value; }
            }
        }
        #endregion

        #region public function

        /// <summary>
        /// Rebuilds the whole maze scene. Order matters here: the config must be selected before
        /// the size, events and attributes are read; the rotations must be set before any Create
        /// method uses monsterRotationQuaternion; and center plus the min/max bounds must be known
        /// before tiles are positioned relative to them.
        /// </summary>
        public override void Initialize()
        {
            restart = false;

            ConversationManager.Instance.NumberOfKill = 0;

            // 先销毁之前的迷宫根节点
            if (mazeRootObject != null)
            {
                // Removes the root left by an earlier call, so a second Initialize does not stack
                // two mazes (the root survives scene loads).
                GameObject.Destroy(mazeRootObject);
            }

            // 当前迷宫没有存储
            if (!PlayerPrefs.HasKey("mazeIndex"))
            {
                mazeIndex = 1;  // 取迷宫1
            }
            else
            {
                mazeIndex = PlayerPrefs.GetInt("mazeIndex");  // 取现有的迷宫
            }

            // Selects the maze that GetSize, GetMazeEvent and GetMazeAtrribute then read from.
            MazeConfig.setCurrMaze(mazeIndex);
            size = MazeConfig.GetSize();
            mazeEvent = MazeConfig.GetMazeEvent();
            mazeAttribute = MazeConfig.GetMazeAtrribute();

            if (mainWindow != null)
            {
                mainWindow.UpdateMazeID();
            }

            //当前关数 初始化为 重大关，到 重大关会为新的重大关数值
            if (mazeAttribute.level > 0)
                CurrentLevel = mazeAttribute.level;
            else
                CurrentLevel++;

            totalMonsterProbability = 0;
            totalBossProbability = 0;
            // Splits the event weights by kind. A key whose MonsterData lookup yields no index
            // counts toward the boss total, and every other key counts toward the monster total.
            // Example: weights {m1:3, m2:5, b1:2} where only b1 lacks an index give 8 and 2.
            foreach (KeyValuePair<string, int> e in mazeEvent.events)
            {
                string monsterIndex = OpenDatabase.MonsterData.Find((x) => { return x.id == e.Key; }).index;
                if (monsterIndex == null)
                {
                    totalBossProbability += e.Value;
                }
                else
                {
                    totalMonsterProbability += e.Value;
                }
            }

            extraEventsNum = mazeEvent.boss + mazeEvent.box + mazeEvent.diamond + mazeEvent.shop;

            center = new Vector2();

            path = "Prefabs/MainScene/"; // 预制路径

            mazeRootObject = ResourcesManager.Instance.GetResource<GameObject>("MazeRoot", path);
            mazeRootObject = GameObject.Instantiate(mazeRootObject);
            // Keeps the maze root alive when the fight scene loads, so it can be reused on return.
            DontDestroyOnLoad(mazeRootObject);
            mazeRoot = mazeRootObject.transform; // 迷宫根节点

            // 迷宫起点
            MazeNode start = new MazeNode();
            start.Accessible = false;
            start.isVisible = true;
            // id -1 makes the start tile act as an already cleared tile when entered or when
            // revealing around it.
            start.id = -1;
            start.go = GetPlat("M");
            start.go.transform.SetParent(mazeRoot);
            start.go.transform.localPosition = new Vector3(0, 0, 0);

            start.monsterModel = null;

            // 创建迷宫
            mazeMap = new MazeNode[size.length, size.width];

            // 初始化迷宫地图
            InitMazeMap();

            // 取出上次的起点
            if (PlayerPrefs.GetInt("reload") == 1 && PlayerPrefs.HasKey("centerX") && PlayerPrefs.HasKey("centerY"))
            {
                center.x = PlayerPrefs.GetInt("centerX");
                center.y = PlayerPrefs.GetInt("centerY");
            }
            else
            {
                center.x = UnityEngine.Random.Range(0, size.length);
                center.y = UnityEngine.Random.Range(0, size.width);
                PlayerPrefs.SetInt("centerX", (int)center.x);
                PlayerPrefs.SetInt("centerY", (int)center.y);
            }

            currPosition = center;

            // Opens the four neighbours of the start, which gives generation its first accessible
            // cells.
            mazeMap[(int)center.x, (int)center.y] = start; // 记录起点位置
            SetAroundAccess((int)center.x, (int)center.y);
            start.go.name = center.x.ToString() + "_" + center.y.ToString();

            maxX = minX = (int)center.x;
            maxY = minY = (int)center.y;

            //加载角色
            player = ResourcesManager.Instance.GetResource<GameObject>("Player", "Art/Player/");
            player = GameObject.Instantiate(player);
            player.transform.SetParent(start.go.transform);
            player.transform.localPosition = Vector3.zero;
            playerRotation = ConfigInterface.Instance.playerRotation;
            monsterRotation = ConfigInterface.Instance.monsterRotation;
            monsterRotationQuaternion = Quaternion.Euler(monsterRotation);
            // Rotates only the skin child, so the move effects (switch, moving) keep their own
            // orientation.
            player.transform.Find("UA01_skin").localRotation = Quaternion.Euler(playerRotation);


            #region 加载（没有迷宫缓存或点击下一关时）
            // 没有缓存mazeRoot就重新生成
            if (!PlayerPrefs.HasKey("mazeRoot") || PlayerPrefs.GetInt("reload") == 0)
            {
                mazeRootStr = string.Empty;
                DrawingMaze();
                PlayerPrefs.SetInt("reload", 1);
            }
            else // 否则就读取地图信息
            {
                mazeRootStr = PlayerPrefs.GetString("mazeRoot");
                RecoverMaze();
            }
            #endregion

            // 根据中点同步迷宫根节点位置
            int middleX = (minX + maxX) / 2;
            int middleY = (minY + maxY) / 2;

            // 同步，则将mazeRoot的坐标定位
            mazeRoot.localPosition = new Vector3(-3 * (middleX - center.x), -3 * (middleY - center.y), mazeRoot.localPosition.z);

            // The start is already visible, so this reveals its neighbours and, through cleared
            // tiles, the chain behind them.
            SetAroundVisible((int)center.x, (int)center.y);

            //bgm
            ShowBackground();
            PlayBGM();

            //加载窗口
            LoadWindow();

            // Both objects are found by name; CloseClick and OpenClick only toggle them when they
            // were found.
            cameraController = GameObject.Find("Camera").GetComponent<CameraController>();
            click = GameObject.Find("GameApp").GetComponent<Click>();

        }

        /// <summary>
        /// Loads the window.
        /// </summary>
        private void LoadWindow()
        {
            // Each window is opened once and closed again right away, so both end up closed.
            MonoSingleton<WindowManager>.Instance.OpenWindow(WindowID.EquipmentWindow);
            MonoSingleton<WindowManager>.Instance.CloseWindow(WindowID.EquipmentWindow, false);
            MonoSingleton<WindowManager>.Instance.OpenWindow(WindowID.BagWindow);
            MonoSingleton<WindowManager>.Instance.CloseWindow(WindowID.BagWindow, false);
        }
        /// <summary>
        /// bgm
        /// </summary>
        public void PlayBGM()
        {
            MonoSingleton<SoundManager>.Instance.PlayAudioLoop(mazeAttribute.bgm);
            // Stores the track name in PlayerPrefs alongside playing it.
            PlayerPrefs.SetString("bgm", mazeAttribute.bgm);
        }
        public void StopBGM()
        {
            MonoSingleton<SoundManager>.Instance.StopAudio(mazeAttribute.bgm);
        }
        /// <summary>
        /// 多背景显示方法
        /// </summary>
        public void ShowBackground()
        {
            // The background field is parsed as an int and used as a child index of "Background".
            // Only that child stays active; an index outside the child count leaves every child
            // inactive.
            int backgroundIndex = Convert.ToInt32(MainManager.Instance.MazeAttribute.background);
            Transform bg = GameObject.Find("Background").transform;
            for (int i = 0; i < bg.childCount; i++)
            {
                Transform child = bg.GetChild(i);
                if (backgroundIndex == i)
                {
                    child.gameObject.SetActive(true);
                    continue;
                }
                child.gameObject.SetActive(false);
            }
        }

        #endregion

        #region private function

        #region 地图

        /***************************************************
            * 函数名 ：InitMazeMap
            * 输  入 ：无
            * 输  出 ：无
            * 功  能 ：初始化地图
            ***************************************************/
        private void InitMazeMap()
        {
            // Resets every cell to "no tile" (id -2, not accessible, hidden). Generation and
            // SetAroundVisible tell real tiles apart by this id.
            for (int i = 0; i < size.length; ++i)
            {
                for (int j = 0; j < size.width; ++j)
                {
                    mazeMap[i, j] = new MazeNode();
                    mazeMap[i, j].Accessible = false;
                    mazeMap[i, j].isVisible = false;

                    mazeMap[i, j].go = null;
                    mazeMap[i, j].monsterModel = null;

                    mazeMap[i, j].id = -2;
                }
            }
        }

        /***************************************************
         * 函数名 ：SetAroundAccess
         * 输  入 ：节点坐标x,y
         * 输  出 ：无
         * 功  能 ：为四周节点设置可创建路径属性
         ***************************************************/
        private void SetAroundAccess(int x, int y)
        {
            // The placed cell is closed and its in-bounds neighbours are opened. Neighbours that
            // already hold a tile still read as inaccessible through the Accessible getter, so
            // this cannot reopen them.
            mazeMap[x, y].Accessible = false;
            // 左
            if (x - 1 >= 0)
            {
                mazeMap[x - 1, y].Accessible = true;
            }
            // 右
            if (x + 1 < size.length)
            {
                mazeMap[x + 1, y].Accessible = true;
            }
            // 上
            if (y - 1 >= 0)
            {
                mazeMap[x, y - 1].Accessible = true;
            }
            // 下
            if (y + 1 < size.width)
            {
                mazeMap[x, y + 1].Accessible = true;
            }
        }

        /***************************************************
         * 函数名 ：SetAroundVisible
         * 输  入 ：节点坐标x,y
         * 输  出 ：无
         * 功  能 ：根据当前已能显示的地图，遍历设置周围节点可显示
         ***************************************************/
        private void SetAroundVisible(int x, int y)
        {
            // Each of the four neighbours is revealed only if it holds a tile (id is not -2) and
            // is still hidden. The reveal plays a two-second smoke effect, shows the model,
            // switches the platform on and the shadow off. A revealed cleared tile (id -1)
            // recurses, so a whole run of cleared tiles opens at once. Setting isVisible before
            // the recursion stops it from revisiting cells.
            if (x - 1 >= 0 && mazeMap[x - 1, y].id != -2 && mazeMap[x - 1, y].isVisible == false)
            {
                GameObject smoke = GameObject.Instantiate<GameObject>(ResourcesManager.Instance.GetResource<GameObject>("Smoke", "Art/Effect/skill/"));
                smoke.transform.SetParent(mazeMap[x - 1, y].go.transform, false);
                smoke.transform.localPosition = new Vector3(smoke.transform.localPosition.x, smoke.transform.localPosition.y, -2f);
                smoke.transform.localScale = new Vector3(2, 2, 2);
                Destroy(smoke, 2);
                if (mazeMap[x - 1, y].monsterModel) mazeMap[x - 1, y].monsterModel.SetActive(true);
                mazeMap[x - 1, y].isVisible = true;
                mazeMap[x - 1, y].plat.SetActive(true);
                mazeMap[x - 1, y].shadow.SetActive(false);
                if (mazeMap[x - 1, y].id == -1)
                {
                    SetAroundVisible(x - 1, y);
                }
            }
            if (x + 1 < size.length && mazeMap[x + 1, y].id != -2 && mazeMap[x + 1, y].isVisible == false)
            {
                GameObject smoke = GameObject.Instantiate<GameObject>(ResourcesManager.Instance.GetResource<GameObject>("Smoke", "Art/Effect/skill/"));
                smoke.transform.SetParent(mazeMap[x + 1, y].go.transform, false);
                smoke.transform.localPosition = new Vector3(smoke.transform.localPosition.x, smoke.transform.localPosition.y, -2f);
                smoke.transform.localScale = new Vector3(2, 2, 2);
                Destroy(smoke, 2);
                if (mazeMap[x + 1, y].monsterModel) mazeMap[x + 1, y].monsterModel.SetActive(true);
                mazeMap[x + 1, y].isVisible = true;
                mazeMap[x + 1, y].plat.SetActive(true);
                mazeMap[x + 1, y].shadow.SetActive(false);
                if (mazeMap[x + 1, y].id == -1)
                {
                    SetAroundVisible(x + 1, y);
                }
            }
            if (y - 1 >= 0 && mazeMap[x, y - 1].id != -2 && mazeMap[x, y - 1].isVisible == false)
            {
                GameObject smoke = GameObject.Instantiate<GameObject>(ResourcesManager.Instance.GetResource<GameObject>("Smoke", "Art/Effect/skill/"));
                smoke.transform.SetParent(mazeMap[x, y - 1].go.transform, false);
                smoke.transform.localPosition = new Vector3(smoke.transform.localPosition.x, smoke.transform.localPosition.y, -2f);
                smoke.transform.localScale = new Vector3(2, 2, 2);
                Destroy(smoke, 2);
                if (mazeMap[x, y - 1].monsterModel) mazeMap[x, y - 1].monsterModel.SetActive(true);
                mazeMap[x, y - 1].isVisible = true;
                mazeMap[x, y - 1].plat.SetActive(true);
                mazeMap[x, y - 1].shadow.SetActive(false);
                if (mazeMap[x, y - 1].id == -1)
                {
                    SetAroundVisible(x, y - 1);
                }
            }
            if (y + 1 < size.width && mazeMap[x, y + 1].id != -2 && mazeMap[x, y + 1].isVisible == false)
            {
                GameObject smoke = GameObject.Instantiate<GameObject>(ResourcesManager.Instance.GetResource<GameObject>("Smoke", "Art/Effect/skill/"));
                smoke.transform.SetParent(mazeMap[x, y + 1].go.transform, false);
                smoke.transform.localPosition = new Vector3(smoke.transform.localPosition.x, smoke.transform.localPosition.y, -2f);
                smoke.transform.localScale = new Vector3(2, 2, 2);
                Destroy(smoke, 2);
                if (mazeMap[x, y + 1].monsterModel) mazeMap[x, y + 1].monsterModel.SetActive(true);
                mazeMap[x, y + 1].isVisible = true;
                mazeMap[x, y + 1].plat.SetActive(true);
                mazeMap[x, y + 1].shadow.SetActive(false);
                if (mazeMap[x, y + 1].id == -1)
                {
                    SetAroundVisible(x, y + 1);
                }
            }
        }

        // 从mazeRoot缓存中读取迷宫信息
        private void RecoverMaze()
        {
            // The trailing '|' leaves an empty last element after Split, which the Length - 1
            // bound skips. The start tile is not in the string; it comes from centerX/centerY.
            string[] MapInfoSplit = mazeRootStr.Split('|');

            for (int i = 0; i < MapInfoSplit.Length - 1; i++)
            {
                string[] info = MapInfoSplit[i].Split(',');
                int x = Convert.ToInt32(info[0]);       // x坐标
                int y = Convert.ToInt32(info[1]);       // y坐标
                int id = Convert.ToInt32(info[2]);      // 事件id
                string isBoss = info[3];                // 是否boss
                // The boss flag is checked before the id switch, so boss ids never fall into the
                // 1001/1002/1003 cases. A boss record cleared to -1 goes to the switch and stays
                // an empty tile.
                if (isBoss == "1" && id != -1)
                {
                    CreateBoss(x, y, id);
                }
                else
                {
                    // 读取到-1，说明该点已经走过，还原创建空节点
                    switch (id)
                    {
                        case 1001:
                            CreateBox(x, y);
                            break;
                        case 1002:
                            CreateShop(x, y);
                            break;
                        case 1003:
                            CreateDiamond(x, y);
                            break;
                        case -1:
                            CreateEmpty(x, y);
                            break;
                        default:
                            CreateMonster(x, y, id);
                            break;
                    }
                }
            }
        }

        // 创建boss平台
        private void CreateBoss(int x, int y, int id)
        {
            // Widens the bounding box used to center the maze root. Every Create method repeats
            // this.
            if (x < minX)
            {
                minX = x;
            }
            if (x > maxX)
            {
                maxX = x;
            }
            if (y < minY)
            {
                minY = y;
            }
            if (y > maxY)
            {
                maxY = y;
            }

            string monsterID = id.ToString();

            MonsterStruct monster = OpenDatabase.BossData.Find((temp => temp.id == monsterID));

            // A failed Find is detected by a null id; the random fallback keeps the restored tile
            // playable.
            if(monster.id == null)
            {
                monster = OpenDatabase.BossData[UnityEngine.Random.Range(0, OpenDatabase.BossData.Count)];
            }

            mazeMap[x, y].isBoss = "1";
            mazeMap[x, y].go = GetPlat("B");
            mazeMap[x, y].go.transform.SetParent(mazeRoot);
            // Tiles sit 3 units apart on the grid, measured from the start tile at the root's
            // origin.
            mazeMap[x, y].go.transform.localPosition = new Vector3((x - center.x) * 3, (y - center.y) * 3, 0);
            mazeMap[x, y].plat = mazeMap[x, y].go.transform.GetChild(0).gameObject;
            mazeMap[x, y].plat.SetActive(false);

            mazeMap[x, y].shadow = GetPlat("BS");
            mazeMap[x, y].shadow.transform.SetParent(mazeMap[x, y].go.transform);
            mazeMap[x, y].shadow.transform.localPosition = new Vector3(0, 0, 0);

            mazeMap[x, y].id = System.Convert.ToInt32(monster.id);
            mazeMap[x, y].go.name = x.ToString() + "_" + y.ToString();
            // Opens the neighbours. During restore the order of records does not matter, because
            // Accessible stays false for cells that already hold a tile.
            SetAroundAccess(x, y);

            GameObject g = ResourcesManager.Instance.GetResource<GameObject>(monster.model, "Art/Monster/");
            g = GameObject.Instantiate(g);
            g.transform.SetParent(mazeMap[x, y].go.transform);
            g.transform.localPosition = new Vector3(0, 0, 0);
            g.transform.localRotation = monsterRotationQuaternion;
            g.name = x.ToString() + "_" + y.ToString();
            // The model stays hidden until SetAroundVisible reveals the tile.
            g.SetActive(false);

            mazeMap[x, y].monsterModel = g;
        }

        // 创建怪物平台
        private void CreateMonster(int x, int y, int id)
        {
            if (x < minX)
            {
                minX = x;
            }
            if (x > maxX)
            {
                maxX = x;
            }
            if (y < minY)
            {
                minY = y;
            }
            if (y > maxY)
            {
                maxY = y;
            }

            string monsterID = id.ToString();

            MonsterStruct monster = OpenDatabase.MonsterData.Find((temp => temp.id == monsterID));

            if(monster.id == null)
            {
                monster = OpenDatabase.MonsterData[UnityEngine.Random.Range(0, OpenDatabase.MonsterData.Count)];
            }

            mazeMap[x, y].isBoss = "0";
            mazeMap[x, y].go = GetPlat("M");
            mazeMap[x, y].go.transform.SetParent(mazeRoot);
            mazeMap[x, y].go.transform.localPosition = new Vector3((x - center.x) * 3, (y - center.y) * 3, 0);
            mazeMap[x, y].plat = mazeMap[x, y].go.transform.GetChild(0).gameObject;
            mazeMap[x, y].plat.SetActive(false);

            mazeMap[x, y].shadow = GetPlat("MS");
            mazeMap[x, y].shadow.transform.SetParent(mazeMap[x, y].go.transform);
            mazeMap[x, y].shadow.transform.localPosition = new Vector3(0, 0, 0);

            mazeMap[x, y].id = System.Convert.ToInt32(monster.id);
            mazeMap[x, y].go.name = x.ToString() + "_" + y.ToString();
            SetAroundAccess(x, y);

            GameObject g = ResourcesManager.Instance.GetResource<GameObject>(monster.model, "Art/Monster/");
            g = GameObject.Instantiate(g);
            g.transform.SetParent(mazeMap[x, y].go.transform);
            g.transform.localPosition = new Vector3(0, 0, 0);
            g.transform.localRotation = monsterRotationQuaternion;
            g.name = x.ToString() + "_" + y.ToString();
            g.SetActive(false);

            mazeMap[x, y].monsterModel = g;
        }

        // 创建宝箱平台
        private void CreateBox(int x, int y)
        {
            if (x < minX)
            {
                minX = x;
            }
            if (x > maxX)
            {
                maxX = x;
            }
            if (y < minY)
            {
                minY = y;
            }
            if (y > maxY)
            {
                maxY = y;
            }

            mazeMap[x, y].isBoss = "0";
            mazeMap[x, y].go = GetPlat("M");
            mazeMap[x, y].go.transform.SetParent(mazeRoot);
            mazeMap[x, y].go.transform.localPosition = new Vector3((x - center.x) * 3, (y - center.y) * 3, 0);
            mazeMap[x, y].plat = mazeMap[x, y].go.transform.GetChild(0).gameObject;
            mazeMap[x, y].plat.SetActive(false);

            mazeMap[x, y].shadow = GetPlat("MS");
            mazeMap[x, y].shadow.transform.SetParent(mazeMap[x, y].go.transform);
            mazeMap[x, y].shadow.transform.localPosition = new Vector3(0, 0, 0);

            mazeMap[x, y].id = 1001;
            mazeMap[x, y].go.name = x.ToString() + "_" + y.ToString();
            SetAroundAccess(x, y);

            GameObject g = ResourcesManager.Instance.GetResource<GameObject>("box", path);
            g = GameObject.Instantiate(g);
            g.transform.SetParent(mazeMap[x, y].go.transform);
            g.transform.localPosition = new Vector3(0f, 0.5f, 0);
            g.transform.localRotation = Quaternion.Euler(new Vector3(-90f, 180f, 0f));
            g.name = x.ToString() + "_" + y.ToString();
            g.SetActive(false);

            mazeMap[x, y].monsterModel = g;
        }

        // 创建宝石平台
        private void CreateDiamond(int x, int y)
        {
            if (x < minX)
            {
                minX = x;
            }
            if (x > maxX)
            {
                maxX = x;
            }
            if (y < minY)
            {
                minY = y;
            }
            if (y > maxY)
            {
                maxY = y;
            }

            mazeMap[x, y].isBoss = "0";
            mazeMap[x, y].go = GetPlat("M");
            mazeMap[x, y].go.transform.SetParent(mazeRoot);
            mazeMap[x, y].go.transform.localPosition = new Vector3((x - center.x) * 3, (y - center.y) * 3, 0);
            mazeMap[x, y].plat = mazeMap[x, y].go.transform.GetChild(0).gameObject;
            mazeMap[x, y].plat.SetActive(false);

            mazeMap[x, y].shadow = GetPlat("MS");
            mazeMap[x, y].shadow.transform.SetParent(mazeMap[x, y].go.transform);
            mazeMap[x, y].shadow.transform.localPosition = new Vector3(0, 0, 0);

            mazeMap[x, y].id = 1003;
            mazeMap[x, y].go.name = x.ToString() + "_" + y.ToString();
            SetAroundAccess(x, y);

            GameObject g = ResourcesManager.Instance.GetResource<GameObject>("c_zuanshi", path);
            g = GameObject.Instantiate(g);
            g.transform.SetParent(mazeMap[x, y].go.transform);
            g.transform.localPosition = new Vector3(0f, 0.5f, 0);
            g.transform.localRotation = Quaternion.Euler(new Vector3(-90f, 180f, 0f));
            g.name = x.ToString() + "_" + y.ToString();
            g.SetActive(false);

            mazeMap[x, y].monsterModel = g;
        }

        // 创建商店平台
        private void CreateShop(int x, int y)
        {
            if (x < minX)
            {
                minX = x;
            }
            if (x > maxX)
            {
                maxX = x;
            }
            if (y < minY)
            {
                minY = y;
            }
            if (y > maxY)
            {
                maxY = y;
            }

            mazeMap[x, y].isBoss = "0";
            mazeMap[x, y].go = GetPlat("M");
            mazeMap[x, y].go.transform.SetParent(mazeRoot);
            mazeMap[x, y].go.transform.localPosition = new Vector3((x - center.x) * 3, (y - center.y) * 3, 0);
            mazeMap[x, y].plat = mazeMap[x, y].go.transform.GetChild(0).gameObject;
            mazeMap[x, y].plat.SetActive(false);

            mazeMap[x, y].shadow = GetPlat("MS");
            mazeMap[x, y].shadow.transform.SetParent(mazeMap[x, y].go.transform);
            mazeMap[x, y].shadow.transform.localPosition = new Vector3(0, 0, 0);

            mazeMap[x, y].id = 1002;
            mazeMap[x, y].go.name = x.ToString() + "_" + y.ToString();
            SetAroundAccess(x, y);

            GameObject g = ResourcesManager.Instance.GetResource<GameObject>("shop", path);
            g = GameObject.Instantiate(g);
            g.transform.SetParent(mazeMap[x, y].go.transform);
            g.transform.localPosition = new Vector3(0, 0.5f, 0);
            g.transform.localRotation = Quaternion.Euler(new Vector3(-90f, 180f, 0f));
            g.name = x.ToString() + "_" + y.ToString();
            g.SetActive(false);

            mazeMap[x, y].monsterModel = g;
        }

        // 创建已经踩过的空平台
        private void CreateEmpty(int x, int y)
        {
            if (x < minX)
            {
                minX = x;
            }
            if (x > maxX)
            {
                maxX = x;
            }
            if (y < minY)
            {
                minY = y;
            }
            if (y > maxY)
            {
                maxY = y;
            }

            mazeMap[x, y].isBoss = "0";
            mazeMap[x, y].go = GetPlat("M");
            mazeMap[x, y].go.transform.SetParent(mazeRoot);
            mazeMap[x, y].go.transform.localPosition = new Vector3((x - center.x) * 3, (y - center.y) * 3, 0);
            mazeMap[x, y].plat = mazeMap[x, y].go.transform.GetChild(0).gameObject;
            mazeMap[x, y].plat.SetActive(false);

            mazeMap[x, y].shadow = GetPlat("MS");
            mazeMap[x, y].shadow.transform.SetParent(mazeMap[x, y].go.transform);
            mazeMap[x, y].shadow.transform.localPosition = new Vector3(0, 0, 0);

            mazeMap[x, y].id = -1;
            mazeMap[x, y].go.name = x.ToString() + "_" + y.ToString();
            SetAroundAccess(x, y);
        }
        #endregion

        /***************************************************
         * 函数名 ：DrawingMaze
         * 输  入 ：无
         * 输  出 ：无
         * 功  能 ：绘制迷宫
         ***************************************************/
        private void DrawingMaze()
        {
            string monsterID;

            #region 普通怪及boss定位
            // 生成相应个数的怪物boss地图
            int eventNumberOfCreation = size.number - 1; // 除去起点

            eventNumberOfCreation -= extraEventsNum;

            MonsterStruct monsterConfig = new MonsterStruct();
            #endregion

            while (eventNumberOfCreation > 0)
            {
                monsterConfig = new MonsterStruct();
                // 随机选择合适的节点
                int x = UnityEngine.Random.Range(0, size.length);
                int y = UnityEngine.Random.Range(0, size.width);

                // The bound is exclusive, so currRatio runs from 1 through the total inclusive.
                // With weights 3 and 5 (total 8), a roll of 1 to 3 picks the first entry and 4 to
                // 8 the second; an entry of weight 0 is never picked.
                int currRatio = UnityEngine.Random.Range(1, totalMonsterProbability + 1);

                // A miss consumes no count; the loop simply draws again.
                if (mazeMap[x, y].Accessible)
                {
                    if (x < minX) minX = x;
                    if (x > maxX) maxX = x;
                    if (y < minY) minY = y;
                    if (y > maxY) maxY = y;

                    // Walks the monster entries in dictionary order and subtracts each weight
                    // until the roll reaches zero or below. Boss entries are skipped, so they do
                    // not shift the ranges.
                    foreach (KeyValuePair<string, int> e in mazeEvent.events)
                    {
                        //排除boss，以及起始点
                        string monsterIndex = OpenDatabase.MonsterData.Find((temp => temp.id == e.Key)).index;
                        if (monsterIndex != null)
                        {
                            currRatio -= e.Value;
                            if (currRatio <= 0)
                            {
                                monsterID = e.Key;
                                monsterConfig = OpenDatabase.MonsterData.Find((temp => temp.id == monsterID));

                                break;
                            }

                        }

                    }

                    // When no monster entry was hit, a random MonsterData entry is used instead.
                    if(monsterConfig.id == null)
                    {
                        monsterConfig = OpenDatabase.MonsterData[UnityEngine.Random.Range(0, OpenDatabase.MonsterData.Count)];
                    }

                    #region 怪物
                    mazeMap[x, y].isBoss = monsterConfig.isBoss;

                    // 缓存怪物路径
                    mazeRootStr += x + ",";
                    mazeRootStr += y + ",";
                    mazeRootStr += monsterConfig.id + ",";
                    mazeRootStr += mazeMap[x, y].isBoss + "|";
                    mazeMap[x, y].go = GetPlat("M");
                    mazeMap[x, y].go.transform.SetParent(mazeRoot);
                    mazeMap[x, y].go.transform.localPosition = new Vector3((x - center.x) * 3, (y - center.y) * 3, 0);
                    mazeMap[x, y].plat = mazeMap[x, y].go.transform.GetChild(0).gameObject;
                    mazeMap[x, y].plat.SetActive(false);

                    mazeMap[x, y].shadow = GetPlat("MS");
                    mazeMap[x, y].shadow.transform.SetParent(mazeMap[x, y].go.transform);
                    mazeMap[x, y].shadow.transform.localPosition = new Vector3(0, 0, 0);

                    // The id must parse as an int, because the tile's event is chosen by this
                    // number.
                    mazeMap[x, y].id = System.Convert.ToInt32(monsterConfig.id);
                    mazeMap[x, y].go.name = x.ToString() + "_" + y.ToString();
                    SetAroundAccess(x, y);

                    GameObject g = ResourcesManager.Instance.GetResource<GameObject>(monsterConfig.model, "Art/Monster/");
                    g = GameObject.Instantiate(g);
                    g.transform.SetParent(mazeMap[x, y].go.transform);
                    g.transform.localPosition = new Vector3(0, 0, 0);
                    g.transform.localRotation = monsterRotationQuaternion;
                    g.name = x.ToString() + "_" + y.ToString();
                    g.SetActive(false);

                    mazeMap[x, y].monsterModel = g;

                    eventNumberOfCreation--;

                    #endregion

                }
            }

            #region boss
            //箱子
            if (mazeEvent.box != 0)
            {
                eventNumberOfCreation = mazeEvent.box;
                while (eventNumberOfCreation > 0)
                {
                    // 随机选择合适的节点
                    int x = UnityEngine.Random.Range(0, size.length);
                    int y = UnityEngine.Random.Range(0, size.width);

                    if (mazeMap[x, y].Accessible)
                    {
                        if (x < minX) minX = x;
                        if (x > maxX) maxX = x;
                        if (y < minY) minY = y;
                        if (y > maxY) maxY = y;

                        #region 宝箱
                        mazeMap[x, y].isBoss = "0";
                        mazeMap[x, y].go = GetPlat("M");
                        mazeMap[x, y].go.transform.SetParent(mazeRoot);
                        mazeMap[x, y].go.transform.localPosition = new Vector3((x - center.x) * 3, (y - center.y) * 3, 0);
                        mazeMap[x, y].plat = mazeMap[x, y].go.transform.GetChild(0).gameObject;
                        mazeMap[x, y].plat.SetActive(false);

                        mazeMap[x, y].shadow = GetPlat("MS");
                        mazeMap[x, y].shadow.transform.SetParent(mazeMap[x, y].go.transform);
                        mazeMap[x, y].shadow.transform.localPosition = new Vector3(0, 0, 0);

                        mazeMap[x, y].id = 1001;

                        //缓存宝箱路径
                        mazeRootStr += x + ",";
                        mazeRootStr += y + ",";
                        mazeRootStr += mazeMap[x, y].id + ",";
                        mazeRootStr += mazeMap[x, y].isBoss + "|";

                        mazeMap[x, y].go.name = x.ToString() + "_" + y.ToString();
                        SetAroundAccess(x, y);

                        GameObject g = ResourcesManager.Instance.GetResource<GameObject>("box", path);
                        g = GameObject.Instantiate(g);
                        g.transform.SetParent(mazeMap[x, y].go.transform);
                        g.transform.localPosition = new Vector3(0f, 0.5f, 0);
                        g.transform.localRotation = Quaternion.Euler(new Vector3(-90f, 180f, 0f));
                        g.name = x.ToString() + "_" + y.ToString();
                        g.SetActive(false);

                        mazeMap[x, y].monsterModel = g;
                        #endregion
                        eventNumberOfCreation--;
                    }
                }
            }
            // 商店
            if (mazeEvent.shop != 0)
            {
                eventNumberOfCreation = mazeEvent.shop;
                while (eventNumberOfCreation > 0)
                {
                    // 随机选择合适的节点
                    int x = UnityEngine.Random.Range(0, size.length);
                    int y = UnityEngine.Random.Range(0, size.width);

                    if (mazeMap[x, y].Accessible)
                    {
                        if (x < minX) minX = x;
                        if (x > maxX) maxX = x;
                        if (y < minY) minY = y;
                        if (y > maxY) maxY = y;

                        #region 商店
                        mazeMap[x, y].isBoss = "0";
                        mazeMap[x, y].go = GetPlat("M");
                        mazeMap[x, y].go.transform.SetParent(mazeRoot);
                        mazeMap[x, y].go.transform.localPosition = new Vector3((x - center.x) * 3, (y - center.y) * 3, 0);
                        mazeMap[x, y].plat = mazeMap[x, y].go.transform.GetChild(0).gameObject;
                        mazeMap[x, y].plat.SetActive(false);

                        mazeMap[x, y].shadow = GetPlat("MS");
                        mazeMap[x, y].shadow.transform.SetParent(mazeMap[x, y].go.transform);
                        mazeMap[x, y].shadow.transform.localPosition = new Vector3(0, 0, 0);

                        mazeMap[x, y].id = 1002;

                        //缓存商店路径
                        mazeRootStr += x + ",";
                        mazeRootStr += y + ",";
                        mazeRootStr += mazeMap[x, y].id + ",";
                        mazeRootStr += mazeMap[x, y].isBoss + "|";

                        mazeMap[x, y].go.name = x.ToString() + "_" + y.ToString();
                        SetAroundAccess(x, y);

                        GameObject g = ResourcesManager.Instance.GetResource<GameObject>("shop", path);
                        g = GameObject.Instantiate(g);
                        g.transform.SetParent(mazeMap[x, y].go.transform);
                        g.transform.localPosition = new Vector3(0, 0.5f, 0);
                        g.transform.localRotation = Quaternion.Euler(new Vector3(-90f, 180f, 0f));
                        g.name = x.ToString() + "_" + y.ToString();
                        g.SetActive(false);

                        mazeMap[x, y].monsterModel = g;
                        #endregion
                        eventNumberOfCreation--;
                    }
                }
            }
            // 钻石
            if (mazeEvent.diamond != 0)
            {
                eventNumberOfCreation = mazeEvent.diamond;
                while (eventNumberOfCreation > 0)
                {
                    // 随机选择合适的节点
                    int x = UnityEngine.Random.Range(0, size.length);
                    int y = UnityEngine.Random.Range(0, size.width);

                    if (mazeMap[x, y].Accessible)
                    {
                        if (x < minX) minX = x;
                        if (x > maxX) maxX = x;
                        if (y < minY) minY = y;
                        if (y > maxY) maxY = y;

                        #region 钻石
                        mazeMap[x, y].isBoss = "0";
                        mazeMap[x, y].go = GetPlat("M");
                        mazeMap[x, y].go.transform.SetParent(mazeRoot);
                        mazeMap[x, y].go.transform.localPosition = new Vector3((x - center.x) * 3, (y - center.y) * 3, 0);
                        mazeMap[x, y].plat = mazeMap[x, y].go.transform.GetChild(0).gameObject;
                        mazeMap[x, y].plat.SetActive(false);

                        mazeMap[x, y].shadow = GetPlat("MS");
                        mazeMap[x, y].shadow.transform.SetParent(mazeMap[x, y].go.transform);
                        mazeMap[x, y].shadow.transform.localPosition = new Vector3(0, 0, 0);

                        mazeMap[x, y].id = 1003;

                        //缓存钻石路径
                        mazeRootStr += x + ",";
                        mazeRootStr += y + ",";
                        mazeRootStr += mazeMap[x, y].id + ",";
                        mazeRootStr += mazeMap[x, y].isBoss + "|";

                        mazeMap[x, y].go.name = x.ToString() + "_" + y.ToString();
                        SetAroundAccess(x, y);

                        GameObject g = ResourcesManager.Instance.GetResource<GameObject>("c_zuanshi", path);
                        g = GameObject.Instantiate(g);
                        g.transform.SetParent(mazeMap[x, y].go.transform);
                        g.transform.localPosition = new Vector3(0f, 0.5f, 0);
                        g.transform.localRotation = Quaternion.Euler(new Vector3(-90f, 180f, 0f));
                        g.name = x.ToString() + "_" + y.ToString();
                        g.SetActive(false);

                        mazeMap[x, y].monsterModel = g;
                        #endregion
                        eventNumberOfCreation--;
                    }
                }
            }

            // 生成相应个数的怪物boss地图
            if (mazeEvent.boss != 0)
            {
                // Bosses are placed last, with the same weighted roll restricted to entries that
                // lack a monster index and looked up in BossData.
                eventNumberOfCreation = mazeEvent.boss;
                while (eventNumberOfCreation > 0)
                {
                    monsterConfig = new MonsterStruct();
                    // 随机选择合适的节点
                    int x = UnityEngine.Random.Range(0, size.length);
                    int y = UnityEngine.Random.Range(0, size.width);

                    int currRatio = UnityEngine.Random.Range(1, totalBossProbability + 1);

                    if (mazeMap[x, y].Accessible)
                    {
                        if (x < minX) minX = x;
                        if (x > maxX) maxX = x;
                        if (y < minY) minY = y;
                        if (y > maxY) maxY = y;

                        foreach (KeyValuePair<string, int> e in mazeEvent.events)
                        {
                            //查找boss，以及起始点
                            string monsterIndex = OpenDatabase.MonsterData.Find((temp => temp.id == e.Key)).index;
                            if (monsterIndex == null)
                            {
                                currRatio -= e.Value;
                                if (currRatio <= 0)
                                {
                                    monsterID = e.Key;
                                    monsterConfig = OpenDatabase.BossData.Find((temp => temp.id == monsterID));
                                    
                                    break;
                                }

                            }

                        }

                        // monsterConfig is cleared at the top of each draw, so when the weighted
                        // pick finds no boss, a random boss is used.
                        if(monsterConfig.id == null)
                        {
                            monsterConfig = OpenDatabase.BossData[UnityEngine.Random.Range(0, OpenDatabase.BossData.Count)];
                        }

                        #region boss
                        // 缓存boss路径
                        mazeMap[x, y].isBoss = monsterConfig.isBoss;
                        // Boss tiles use the "B"/"BS" platform pair built from the boss platform
                        // name.
                        mazeMap[x, y].go = GetPlat("B");
                        mazeMap[x, y].go.transform.SetParent(mazeRoot);
                        mazeMap[x, y].go.transform.localPosition = new Vector3((x - center.x) * 3, (y - center.y) * 3, 0);
                        mazeMap[x, y].plat = mazeMap[x, y].go.transform.GetChild(0).gameObject;
                        mazeMap[x, y].plat.SetActive(false);

                        mazeMap[x, y].shadow = GetPlat("BS");
                        mazeMap[x, y].shadow.transform.SetParent(mazeMap[x, y].go.transform);
                        mazeMap[x, y].shadow.transform.localPosition = new Vector3(0, 0, 0);

                        mazeMap[x, y].id = System.Convert.ToInt32(monsterConfig.id);

                        mazeRootStr += x + ",";
                        mazeRootStr += y + ",";
                        mazeRootStr += mazeMap[x, y].id + ",";
                        mazeRootStr += mazeMap[x, y].isBoss + "|";

                        mazeMap[x, y].go.name = x.ToString() + "_" + y.ToString();
                        SetAroundAccess(x, y);

                        GameObject g = ResourcesManager.Instance.GetResource<GameObject>(monsterConfig.model, "Art/Monster/");
                        g = GameObject.Instantiate(g);
                        g.transform.SetParent(mazeMap[x, y].go.transform);
                        g.transform.localPosition = new Vector3(0, 0, 0);
                        g.transform.localRotation = monsterRotationQuaternion;
                        g.name = x.ToString() + "_" + y.ToString();
                        g.SetActive(false);

                        mazeMap[x, y].monsterModel = g;
                        #endregion
                        eventNumberOfCreation--;
                    }
                }
            }
            #endregion

            // Saved only after all placements, so the stored string holds every generated tile.
            PlayerPrefs.SetString("mazeRoot", mazeRootStr);
        }

        // 获取平台
        private GameObject GetPlat(string type)
        {
            GameObject objectPlat = null;
            GameObject tempPlat = null;
            if (type == "B")
            {
                objectPlat = Resources.Load("Prefabs/MainScene/BossPlat") as GameObject;
                tempPlat = Resources.Load("Main/Platform/" + mazeAttribute.bossPlatform) as GameObject;
            }
            else if (type == "M")
            {
                objectPlat = Resources.Load("Prefabs/MainScene/BossPlat") as GameObject;
                tempPlat = Resources.Load("Main/Platform/" + mazeAttribute.platform) as GameObject;
            }
            else if (type == "BS")
            {
                objectPlat = Resources.Load("Prefabs/MainScene/Shadow") as GameObject;
                tempPlat = Resources.Load("Main/Platform/" + mazeAttribute.bossPlatform + "_hui") as GameObject;
            }
            else if (type == "MS")
            {
                objectPlat = Resources.Load("Prefabs/MainScene/Shadow") as GameObject;
                tempPlat = Resources.Load("Main/Platform/" + mazeAttribute.platform + "_hui") as GameObject;
            }
            objectPlat = GameObject.Instantiate(objectPlat);
            tempPlat = GameObject.Instantiate(tempPlat);
            tempPlat.transform.SetParent(objectPlat.transform);

            // Boss variants sit at the container's height; normal ones are lowered half a unit.
            if(type=="BS"|| type == "B")
            {
                tempPlat.transform.localPosition = new Vector3(0, 0, 0.5f);
            }
            else
            {
                tempPlat.transform.localPosition = new Vector3(0, -0.5f, 0.5f);
            }

            // The same fixed scale is applied to every variant; its negative Y flips the platform.
            tempPlat.transform.localScale = new Vector3(200, -1, 200);

            return objectPlat;
        }

        /// <summary>
        /// Starts a move to the tapped tile. The collider's name must be "x_y", as set on every
        /// tile and model. Taps on hidden tiles reopen the gate and do nothing.
        /// </summary>
        public void Move(RaycastHit hit)
        {
            if (!eventSystem) return;
            // Closed before any check, so no second tap is accepted while this one is being
            // handled.
            eventSystem = false;
            if (isMoving == true)
            {
                Debug.Log("Is moving");
                return;
            }
            changeCompelete = false;

            string[] nameSplit = hit.collider.name.Split('_');

            x = Convert.ToInt32(nameSplit[0]);
            y = Convert.ToInt32(nameSplit[1]);

            if (mazeMap[x, y].isVisible == false)
            {
                eventSystem = true;
                return;
            }

            hasStarted = false;


            targetPosition = mazeMap[x, y].go.transform.position;

            distance = targetPosition - player.transform.position;
            // Speed that covers the whole offset in moveTime seconds. Example: 3 units over 0.3 s
            // gives 10 units per second.
            unit = distance / moveTime;
            StartCoroutine(IPlaySwitchEffect());
        }

        /// <summary>
        /// While moving, it steps the player by unit times the frame time until the timer runs out.
        /// Then it starts the arrival coroutine once, guarded by hasReached.
        /// </summary>
        private void Update()
        {
            if (isMoving)
            {
                if (timer > 0)
                {
                    // The last frame can step slightly past the target; IStartMoving reparents the
                    // player and zeroes its local position on paths that reach the end of the
                    // coroutine.
                    player.transform.position = player.transform.position + unit * Time.deltaTime;
                    timer -= Time.deltaTime;
                }
                if (!hasReached && timer <= 0)
                {
                    StartCoroutine(IStartMoving());
                    hasReached = true;
                }
            }
        }

        /// <summary>
        /// Plays the move sound and the switch effect, swaps the skin for the moving effect after
        /// 0.2 s, and after another 0.3 s starts the timed slide that Update drives.
        /// </summary>
        IEnumerator IPlaySwitchEffect()
        {
            if (!hasStarted)
            {
                hasStarted = true;
                hasReached = false;
                MonoSingleton<SoundManager>.Instance.PlayAudio("SE/move");
                player.transform.Find("switch").gameObject.SetActive(true);
                yield return new WaitForSeconds(0.2f);
                player.transform.Find("UA01_skin").gameObject.SetActive(false);
                player.transform.Find("moving").gameObject.SetActive(true);
                player.transform.Find("switch").gameObject.SetActive(false);
                yield return new WaitForSeconds(0.3f);
                timer = moveTime;
                isMoving = true;
            }
        }

        /// <summary>
        /// Runs after the slide. It swaps the effects back, parents the player to the target tile,
        /// and dispatches on the tile id. Box, shop and diamond events clear the tile and leave
        /// early through yield break. Any other id except -1 loads the fight scene.
        /// </summary>
        IEnumerator IStartMoving()
        {
            player.transform.Find("switch").gameObject.SetActive(true);
            yield return new WaitForSeconds(0.2f);
            player.transform.Find("moving").gameObject.SetActive(false);
            player.transform.Find("UA01_skin").gameObject.SetActive(true);
            player.transform.Find("switch").gameObject.SetActive(false);

            player.transform.SetParent(mazeMap[x, y].go.transform);
            if (mazeMap[x, y].id != -1)
            {
                switch (mazeMap[x, y].id)
                {
                    case 1001:
                        // The box and shop cases clear the tile but do not reveal neighbours here;
                        // DisperseSmoke covers that.
                        mainWindow.OpenBonusWindow(null);
                        changeCompelete = true;
                        DestroyNodeObject();
                        currPosition.x = x;
                        currPosition.y = y;
                        isMoving = false;
                        eventSystem = true;
                        yield break;
                    case 1002:
                        MainWindow.OpenStoreWindow(null);
                        changeCompelete = true;
                        DestroyNodeObject();
                        currPosition.x = x;
                        currPosition.y = y;
                        isMoving = false;
                        eventSystem = true;
                        yield break;
                    case 1003:
                        MonoSingleton<SoundManager>.Instance.PlayAudio("SE/pickup");
                        CharacterPlayer player = (CharacterPlayer)MonoSingleton<EntityManager>.Instance.FindEntity(EntityInterface.playerID);
                        // Integer Random.Range excludes the upper bound, so the +1 makes the
                        // maximum reachable. Example: min 5 and max 10 give 5 to 10.
                        player.Diamond += UnityEngine.Random.Range(ConfigInterface.Instance.mainSceneDiamondMinValue, ConfigInterface.Instance.mainSceneDiamondMaxValue + 1);
                        mainWindow.UpdatePlane();
                        changeCompelete = true;
                        DestroyNodeObject();
                        SetAroundVisible(x, y);
                        isMoving = false;
                        eventSystem = true;
                        yield break;
                }

                MonoSingleton<SoundManager>.Instance.PlayAudio("SE/Battle");

                // isBoss and the static monsterID carry the tile's data to the fight side before
                // the scene changes.
                isBoss = mazeMap[x, y].isBoss;
                EntityManager.monsterID = mazeMap[x, y].id;
                MonoSingleton<EntityManager>.Instance.CreateMonster(mazeMap[x, y].id);
                // The flag makes sure the main window is closed and the scene changed only once
                // per arrival.
                if (!changeCompelete)
                {
                    MonoSingleton<WindowManager>.Instance.CloseWindow(WindowID.MainWindow, false);
                    MonoSingleton<LevelManager>.Instance.ChangeScene(SceneId.Fight.ToString(),true,false);
                    changeCompelete = true;
                }

                // Input stays blocked for two seconds while the fight scene loads.
                yield return new WaitForSeconds(2f);

                isMoving = false;
                eventSystem = true;
                currPosition.x = x;
                currPosition.y = y;
            }
            else ///no monster
            {
                isMoving = false;
                eventSystem = true;
            }
            timer = moveTime;
            player.transform.localPosition = Vector3.zero;

        }

        /// <summary>
        /// Reveals around the tile the player last stood on and re-enables the Click component
        /// found on "GameApp".
        /// </summary>
        public void DisperseSmoke()
        {
            SetAroundVisible((int)currPosition.x, (int)currPosition.y);
            GameObject.Find("GameApp").GetComponent<Click>().enabled = true;
        }

        public void CloseClick()
        {
            if (cameraController)
                cameraController.enabled = false;
            if (click)
                click.enabled = false;
        }

        public void OpenClick()
        {
            if (cameraController)
                cameraController.enabled = true;
            if (click)
                click.enabled = true;
        }

        /// <summary>
        /// Clears the tile in both memory and the save. It destroys the model, sets id -1, and
        /// rewrites the tile's record to id -1 while keeping its isBoss flag. It uses the fields x
        /// and y, so it must run while they still hold the entered cell.
        /// </summary>
        public void DestroyNodeObject()
        {
            Destroy(mazeMap[x, y].monsterModel);
            mazeMap[x, y].id = -1;


            mazeRootStr = PlayerPrefs.GetString("mazeRoot");
            string oldNodeInfo = x + "," + y;
            // Prefixing '|' lets the first record match and stops "1,2," from matching inside
            // "11,2,". The index found in the prefixed text equals the record's start in the
            // original. A record for the cell must exist, or start is -1 and Substring throws.
            int start = ("|" + mazeRootStr).IndexOf("|" + oldNodeInfo + ",");   // 找到起始位置
            string target = mazeRootStr.Substring(start);   // 获取从该节点到末尾的字符串
            string preTarget = mazeRootStr.Substring(0, mazeRootStr.Length - target.Length);   // 获取该节点之前的字符串
            target = target.Substring(target.IndexOf('|') + 1); // 除去该节点信息后的后续字符串
            // Example: "3,4,1001,0|5,4,2001,0|" with x 5 and y 4 becomes "3,4,1001,0|5,4,-1,0|",
            // which RecoverMaze rebuilds as an empty tile.
            string newNodeInfo = oldNodeInfo + ',' + "-1" + ',' + mazeMap[x, y].isBoss + '|';    // 新节点的标记-1

            mazeRootStr = preTarget + newNodeInfo + target; // 拼接后的结果          

            Debug.Log("new mazeRootStr:   " + mazeRootStr);

            PlayerPrefs.SetString("mazeRoot", mazeRootStr);
            // Saved right away, so a restart after this point restores the tile as cleared.
            PlayerPrefs.Save();
        }
        #endregion
    }
}

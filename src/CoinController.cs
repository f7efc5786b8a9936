/*
 * Places a group of collectible coin prefabs around this object and pulls the whole group toward
 * the player when the player enters its trigger. In play mode, Spawn rolls a random number whose
 * range grows with the slide's level and uses it to pick a coin type. SpawnCoins then instantiates
 * the coins as children at positions from GetCoinPos and keeps their CoinGrab components in
 * coinGroup, which OnTriggerEnter2D later magnetizes. GetCoinPos lays the coins on a line, along
 * spawnCurve, or around a circle, depending on spawnMode. Inside the editor, Update draws the same
 * positions as short yellow rays.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CoinController : MonoBehaviour
{
    public SpawnMode spawnMode;
    public enum SpawnMode { line, curve, circle }
    public GameObject[] Coins;
    public int spawnNumber = 4;
    public Vector2 coinDistance = Vector2.one;
    public AnimationCurve spawnCurve;
    private CircleCollider2D col;
    private CoinGrab[] coinGroup;

    private void Start()
    {
        // ExecuteInEditMode makes Start run while editing too, so this guard keeps coins from
        // being instantiated into the scene outside play mode.
        if (Application.isPlaying)
        {
            Spawn();
        }

        // Only circle mode gets a generated trigger, and an existing CircleCollider2D is left as
        // it is.
        if (spawnMode == SpawnMode.circle && GetComponent<CircleCollider2D>() == null)
        {
            col = gameObject.AddComponent<CircleCollider2D>();
            col.isTrigger = true;
            // With coinDistance.x = 2 the trigger radius is 1, while circle coins sit 0.75 * 2 =
            // 1.5 from the centre.
            col.radius = coinDistance.x / 2;
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if(other.tag == "Player")
        {
            // Slots stay null when the roll picked no coin type, and collected coins destroy
            // themselves, which makes their entries compare equal to null.
            foreach(CoinGrab coin in coinGroup)
            {
                if (coin != null)
                {
                    coin.Magnetize(other.transform);
                }
            }
        }
    }

    private void Spawn()
    {
        coinGroup = new CoinGrab[spawnNumber];

        float curLevel = InfiniteSlide.slide.level;
        // The roll ranges from 0 up to 17 + 5 * level: at level 1 it tops out at 22, so every roll
        // is below 30 and spawns Coins[1]; at level 3 it tops out at 32, so only rolls above 30
        // give Coins[0].
        float addition = (curLevel * 5) - 3;
        float rng = Random.Range(0, 20 + addition);

        // Rolls of exactly 30, from 60 to 90, or exactly 120 match no band, and no coins are
        // spawned for them.
        if (rng < 30)
        {
            SpawnCoins(spawnNumber, 1);
        }
        if (rng > 30 && rng < 60)
        {
            SpawnCoins(spawnNumber, 0);
        }
        if (rng > 90 && rng < 120)
        {
            SpawnCoins(spawnNumber, 2);
        }
        if (rng > 120)
        {
            // Mode 3 reaches the default branch, which draws a random prefab for each coin and
            // spawns twice spawnNumber coins.
            SpawnCoins(spawnNumber * 2, 3);
        }
    }

    private void SpawnCoins(int n, int mode)
    {
        // The array is replaced only when it is too small, so it always holds at least n slots.
        if (coinGroup.Length < n)
        {
            coinGroup = new CoinGrab[n];
        }

        for(int i = 0; i < n; i++)
        {
           switch(mode)
            {
                case 0:
                    coinGroup[i] = Instantiate(Coins[0], GetCoinPos(n, i), Quaternion.identity, transform).GetComponent<CoinGrab>();
                    break;
                case 1:
                    coinGroup[i] = Instantiate(Coins[1], GetCoinPos(n, i), Quaternion.identity, transform).GetComponent<CoinGrab>();
                    break;
                case 2:
                    coinGroup[i] = Instantiate(Coins[2], GetCoinPos(n, i), Quaternion.identity, transform).GetComponent<CoinGrab>();
                    break;
                default:
                    // The integer Random.Range excludes its upper bound, so any index of Coins can
                    // be drawn.
                    int rng = Random.Range(0, Coins.Length);
                    coinGroup[i] = Instantiate(Coins[rng], GetCoinPos(n, i), Quaternion.identity, transform).GetComponent<CoinGrab>();
                    break;
           }
        }
    }

    public void Update()
    {
        if (!Application.isEditor)
        {
            return;
        }
        // i stays fixed at spawnNumber while j walks every coin index, so the preview shows
        // exactly the layout Spawn would produce for the normal count.
        for (int i = spawnNumber, j = 0; j < i; j++)
         {
            switch (spawnMode)
            {
                case SpawnMode.line:
                    Debug.DrawRay(GetCoinPos(i, j) - Vector3.up * .25f, Vector3.up * .25f, Color.yellow);
                    break;
                case SpawnMode.curve:
                    Debug.DrawRay(GetCoinPos(i, j), Vector3.up * .25f, Color.yellow);
                    break;
                case SpawnMode.circle:
                    Debug.DrawRay(GetCoinPos(i, j), Vector3.up * .25f, Color.yellow);
                    break;
            }
        }
    }

    public Vector3 GetCoinPos(int n, int i)
    {
        switch (spawnMode)
        {
            case SpawnMode.line:
                // The sideways offset is (i - n/2 + 0.5) * coinDistance.x, which centres the row
                // on the object: with n = 4 and x = 1 the offsets are -1.5, -0.5, 0.5 and 1.5,
                // each raised by coinDistance.y.
                return transform.position +
                    (transform.right * i * coinDistance.x - 
                    transform.right * n * 0.5f * coinDistance.x +  
                    transform.right * 0.5f * coinDistance.x) + 
                    Vector3.up * coinDistance.y;

            case SpawnMode.curve:
                // Each coin's height samples spawnCurve at the middle of its slice of 0..1, (i +
                // 0.5) / n, scaled by coinDistance.y plus one unit. The sideways shift adds a
                // fixed 1 that is not scaled by x, so n = 4 and x = 1 give -1, 0, 1 and 2.
                return transform.position + 
                    new Vector3(0, spawnCurve.Evaluate((i + 0.5f) / n) * coinDistance.y, 0) +
                    (transform.right * i * coinDistance.x - 
                    transform.right * n * 0.5f * coinDistance.x +
                    transform.right * 1.0f) + Vector3.up;

            case SpawnMode.circle:
                // The transform is rotated about z by i * 360 / n so its up axis can be read, then
                // the saved angles are restored. For n = 4 this gives 0, 90, 180 and 270 degrees
                // at a radius of 0.75 * coinDistance.x.
                Vector3 savedAngles = transform.eulerAngles;
                float deg = 360f / n;
                transform.Rotate(0f, 0f, deg * i);
                Vector3 pos = transform.position + transform.up * .75f * coinDistance.x;
                transform.eulerAngles = savedAngles;

                return pos;
        }

        // Reached only for a spawnMode value outside the three named members.
        return Vector3.zero;
    }
}

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the records table from PlayerPrefs pairs "Name"+k / "Wave"+k, sorted by waves in
/// descending order.
/// </summary>
public class TableFiller : MonoBehaviour//заполняет таблицу рекордов
{
    private class Line//класс строки таблицы
    {
        public string name;
        public int waves;
    }

    private Line[] lines;

    public GameObject item;

    private void OnEnable()
    {
        // Destroy takes effect at the end of the frame, so childCount does not change during this
        // loop.
        for (int i = 0; i < transform.childCount; ++i)//сначала очищает старые рекорды
        {
            Destroy(transform.GetChild(i).gameObject);
        }
        // The array has 1000 slots, and slot k is also used as scratch space for swaps. This means
        // at most 999 records fit.
        lines = new Line[1000];//создаёт строки для всех записей из PlayerPrefs
        int k = 0;
        // Records are read from k = 0 up to the first missing "Wave" key. A gap in the numbering
        // hides every later record.
        while (PlayerPrefs.HasKey("Wave" + k))//пока есть не прочитанные записи в PlayerPrefs
        {
            lines[k] = new Line
            {
                name = PlayerPrefs.GetString("Name" + k),//создаёт строку
                waves = PlayerPrefs.GetInt("Wave" + k)
            };
            ++k;
        }
        for (int i = 0; i <= k - 1; ++i)//затем сортирует по убыванию количества волн
        {
            for (int j = 0; j < k - 1; ++j)
            {
                // Using >= also swaps equal entries, so records with the same score are reordered
                // on each pass.
                if (lines[j + 1].waves >= lines[j].waves)//меняет элементы местами
                {
                    lines[k] = lines[j + 1];
                    lines[j + 1] = lines[j];
                    lines[j] = lines[k];
                }
            }
        }
        // Each row is 57 units high, so the table height grows with the number of records.
        // Example: 3 records give 171.
        GetComponent<RectTransform>().sizeDelta = new Vector2(568.6f, 57 * k);//затем изменяет размер таблицы на сколько было записей
        for (int i = 0; i < k; ++i)//cтавит префабы соотвественно записям
        {
            // Loads the row prefab from Resources rather than using the item field.
            GameObject ob = Instantiate(Resources.Load("Prefabs/item") as GameObject);
            ob.transform.SetParent(transform);
            // Resets the scale after reparenting under a scaled canvas.
            ob.transform.localScale = new Vector3(1f, 1f, 1f);
            ob.transform.GetChild(0).GetComponentInChildren<Text>().text = (i + 1) + string.Empty;
            ob.transform.GetChild(1).GetComponentInChildren<Text>().text = lines[i].name;
            ob.transform.GetChild(2).GetComponentInChildren<Text>().text = lines[i].waves.ToString();
        }
    }
}

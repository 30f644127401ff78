using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A* search over GridOfNodes from a start position to the base.
/// </summary>
public class AI : MonoBehaviour
{
    public List<Vector2> path = new List<Vector2>();//само проложенный путь
    private GridOfNodes gon;
    private GridsNode startNode;
    private GridsNode targetNode;
    private HashSet<GridsNode> closedSet;
    
    private GameObject target;
    public List<Vector2> setDestination(Vector2 from, Vector2 to)
    {
        startNode = null;
        targetNode = null;
        if (gon == null)//находим грид о нодах, без него все бегает не там где нужно
        {
            gon = FindObjectOfType<GridOfNodes>(); 
        }
        // The heap is sized to the whole grid, so every node can be queued.
        Heap<GridsNode> openSet = new Heap<GridsNode>(gon.MaxSize);//открытые грани
        closedSet = new HashSet<GridsNode>();//закрытые грани
        startNode = gon.GetNodeByPos(from);//берем ноду которая соответствует нашим координатам
        targetNode = gon.GetNodeByPos(to);//то же самое, но координаты базки

        openSet.add(startNode);//добавляем начальную ноду в открытые
        int wcount = 0;
        while (openSet.Count > 0)//пока есть открытые ноды
        {
            GridsNode node = openSet.removeFirst();//наш текущий нод
            closedSet.Add(node);//добавляем ноду к закрытым
            if (node == targetNode)//если нода целевая
            {
                setPath(startNode, targetNode);//ставим путь
                return path;
            }
            FieldCreator fc = FindObjectOfType<FieldCreator>();
            List<GridsNode> neighbours = gon.GetNeighboursOf(node);//находим все связи с текущей нодой

            for (int i = 0; i < neighbours.Count; i++)//проходимся по всем связям
            {
                GridsNode neighbour = neighbours[i];//текущая связь
                // In campaign mode only cells on fc.globalPath are passable, matched with y
                // negated, and the walkable flag is ignored.
                if (!fc.isCompany)//если режим обычный
                {
                    if (!neighbour.walkable || closedSet.Contains(neighbour))//проверяем проходимая ли нода и закрыта ли она
                    {
                        continue;
                    }
                }
                else//если режим компании
                {
                    if (!fc.globalPath.Contains(new Vector2(neighbour.x, -neighbour.y)) || closedSet.Contains(neighbour))//проверяем, принадлежит ли ты такому пути и закрыта ли она
                    {
                        continue;
                    }
                }
                // Costs use Manhattan distance, with no diagonal moves.
                int costToNeighbour = node.G + (int)distance(node, neighbour);//ищем стоимость перехода
                if (costToNeighbour < neighbour.G || !openSet.contains(neighbour))//проверяем лучший ли этот вариант и есть ли текущая нода в открытых
                {
                    neighbour.G = costToNeighbour;//подкручиваем G для связи
                    neighbour.H = (int)distance(neighbour, targetNode);//тоже самое только для эвристик
                    neighbour.cameFrom = node;//говорим что мы из ноды
                    
                    if (!openSet.contains(neighbour))//если этой ноды нет в открытых, добавляем
                    {
                        openSet.add(neighbour);
                    }
                    else
                    {
                        openSet.updateItem(neighbour);
                    }
                }
            }
            wcount++;
            // Stops after 600 expanded nodes, so a long path on a large grid reports no path.
            if (wcount >= 600)//на случай ошибки, провзрывает цикл
            {
                break;
            }
        }
        //если пути не найдено выводим ошибку
        print("Path not found");
        // Callers must handle null when no path is found.
        return null;
    }
    /// <summary>
    /// The path runs from the target back to the start and leaves out the start node, so followers
    /// read it in reverse.
    /// </summary>
    private void setPath(GridsNode startNode, GridsNode endNode)//устанавливаем наш путь
    {
        path.Clear();
        GridsNode node = endNode;
        while (node != startNode)
        {
            path.Add(new Vector2(node.x, node.y));
            node = node.cameFrom;
        }
    }
    float distance(GridsNode A, GridsNode B)//стоимость
    {
        float dx = A.x - B.x;
        float dy = A.y - B.y;
        if (dx < 0)
        {
            dx = -dx;
        }
        if (dy < 0)
        {
            dy = -dy;
        }
        return dx + dy;
    }
}

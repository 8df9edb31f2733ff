using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lays out the brick grid for levels 1 to 3 and moves to the next level once no object tagged
/// "Brique" is left.
/// </summary>
public class BriqueManager : MonoBehaviour
{
    private float startpositionx = -4.5f;
    private float startpositiony = 4.5f;
    private float spacing = 1.6f;
    public BriqueData briqueConfiguration;
    private GameObject nouvelleBrique;
    private GameObject nouvellebriqueindesctructible;
    public GameObject briqueIndestructible;

    public int colonnes;
    public int lvlNumber;
    public int totalBrick;
    /// <summary>
    /// Waits one second, then counts the remaining tagged bricks. Below level 3 it advances and
    /// spawns the next grid; at level 3 it ends the game with a win.
    /// </summary>
    IEnumerator LevelChange()
    {
        yield return new WaitForSeconds(1f);

        // Only objects tagged "Brique" count. Indestructible bricks must not carry this tag, or a
        // level with them could never be cleared.
        totalBrick = GameObject.FindGameObjectsWithTag("Brique").Length;
        if (totalBrick == 0 && lvlNumber != 3)
        {
            new WaitForSeconds(10f);
            lvlNumber++;
            SpawnBrique();
        }
        else if(totalBrick == 0 && lvlNumber == 3)
        {
            Game.Instance.Win();
        }
        
    }
    /// <summary>
    /// Level numbering starts at 1, matching the checks in SpawnBrique and LevelChange.
    /// </summary>
    public void Start()
    {
        lvlNumber = 1;
        SpawnBrique();
    }
    private void Update()
    {
        // This runs every frame, so several overlapping LevelChange checks can be pending at once.
        StartCoroutine(LevelChange());
    }


    /// <summary>
    /// Bricks are placed left to right from x = -4.5 in steps of 1.6. With 9 columns the last one
    /// sits at x = 8.3, and each row is 0.75 lower than the one above.
    /// </summary>
    public void SpawnBrique()
    {
        float currentX = startpositionx;  // Position de départ en X
        float currentY = startpositiony;   // Position de départ en Y
        int typeCount = briqueConfiguration.types.Count;
        // Level 1 has 3 rows with fixed indices 2, 1, 0 from top to bottom, since (3-0)/3*2 = 2,
        // 2/3*2 = 1.33 -> 1 and 1/3*2 = 0.67 -> 0. The list therefore needs at least 3 types.
        if (lvlNumber ==1)
        {
            // Boucle pour générer les briques en fonction des lignes et des colonnes
            for (int ligne = 0; ligne < 3; ligne++)
            {
                // Calcul du type de brique en fonction de la ligne
                int typeIndex = Mathf.FloorToInt((3 - ligne) / 3f * 2f);

                // Boucle pour les colonnes
                for (int col = 0; col < colonnes; col++)
                {
                    // This returns before anything is placed, because typeIndex would be out of
                    // range on an empty list.
                    if (briqueConfiguration.types.Count == 0) return; // Sécurité

                    // Obtenir la configuration du type de brique
                    BriqueData.BriqueTypes typeActuel = briqueConfiguration.types[typeIndex];

                    // Instanciation de la brique
                    nouvelleBrique = Instantiate(typeActuel.prefab);
                    // Life and Points are copied onto each brick, so editing the asset later does
                    // not change bricks already spawned.
                    nouvelleBrique.GetComponentInChildren<BriqueVie>().brickvie = typeActuel.Life;
                    nouvelleBrique.GetComponentInChildren<BriqueVie>().brickscore = typeActuel.Points;
                    nouvelleBrique.GetComponentInChildren<SpriteRenderer>().color = typeActuel.color;

                    // Positionner la brique
                    nouvelleBrique.transform.position = new Vector3(currentX, currentY, 0);

                    // Ajuster la position X pour la prochaine brique
                    currentX += spacing;
                }

                // Ajuster la position Y pour la prochaine ligne
                currentY -= 0.75f;

                // Réinitialiser la position X pour la nouvelle ligne
                currentX = startpositionx;
            }
        }
        // Level 2 has 5 rows spread over the whole type list. With 4 types the top row gets
        // (5/5)*3 = 3 and the bottom gets (1/5)*3 = 0.6 -> 0.
        if (lvlNumber == 2)
        {
            // Boucle pour générer les briques en fonction des lignes et des colonnes
            for (int ligne = 0; ligne < 5 ; ligne++)
            {
                // Calcul du type de brique en fonction de la ligne
                int typeIndex = Mathf.FloorToInt((5 - ligne) / 5f * (typeCount - 1));

                // Boucle pour les colonnes
                for (int col = 0; col < colonnes; col++)
                {
                    if (briqueConfiguration.types.Count == 0) return; // Sécurité

                    // Obtenir la configuration du type de brique
                    BriqueData.BriqueTypes typeActuel = briqueConfiguration.types[typeIndex];

                    // Instanciation de la brique
                    nouvelleBrique = Instantiate(typeActuel.prefab);
                    nouvelleBrique.GetComponentInChildren<BriqueVie>().brickvie = typeActuel.Life;
                    nouvelleBrique.GetComponentInChildren<BriqueVie>().brickscore = typeActuel.Points;
                    nouvelleBrique.GetComponentInChildren<SpriteRenderer>().color = typeActuel.color;

                    // Positionner la brique
                    nouvelleBrique.transform.position = new Vector3(currentX, currentY, 0);

                    // Ajuster la position X pour la prochaine brique
                    currentX += spacing;
                }

                // Ajuster la position Y pour la prochaine ligne
                currentY -= 0.75f;

                // Réinitialiser la position X pour la nouvelle ligne
                currentX = startpositionx;
            }
        }
        // Level 3 starts one unit lower, at y = 3.5, and swaps chosen grid cells for
        // indestructible bricks.
        if (lvlNumber == 3)
        {
            float startPositionX = -4.5f;  // Position de départ en X
            float startPositionY = 3.5f;   // Position de départ en Y
            float spacingX = 1.6f;         // Espacement horizontal
            float spacingY = 0.75f;        // Espacement vertical

            // Liste des positions des briques indestructibles
            HashSet<(int row, int col)> indestructibleBricks = new HashSet<(int, int)>
{
    { (1, 2) }, { (1, 6) },
    { (2, 4) }, { (2, 1) }, { (2, 7) },
    { (3, 1) }, { (3, 7) }, { (3, 3) },
    { (4, 3) }, { (4, 5) }, { (4, 0) }, { (4, 8) }
};

            // This check runs before the loop here, unlike levels 1 and 2, where it runs per
            // brick.
            if (typeCount == 0) return;  // Sécurité

            // Générer la grille de briques
            for (int row = 0; row < 3; row++)
            {
                // The top row uses the last type (index typeCount-1). A single type gives index 0
                // on every row.
                int typeIndex = Mathf.FloorToInt((3 - row) / 3f * (typeCount - 1));
                currentX = startPositionX;
                currentY = startPositionY - row * spacingY;

                for (int col = 0; col < colonnes; col++)
                {
                    Vector3 position = new Vector3(currentX, currentY, 0);

                    // Cells are matched by (row, col), with row 0 as the top row of this grid.
                    if (indestructibleBricks.Contains((row, col)))
                    {
                        // Instancier une brique indestructible
                        Instantiate(briqueIndestructible, position, Quaternion.identity);
                    }
                    else
                    {
                        // Obtenir la configuration du type de brique
                        var typeActuel = briqueConfiguration.types[typeIndex];

                        // Instancier une brique normale
                        GameObject brique = Instantiate(typeActuel.prefab, position, Quaternion.identity);
                        brique.GetComponentInChildren<BriqueVie>().brickvie = typeActuel.Life;
                        brique.GetComponentInChildren<BriqueVie>().brickscore = typeActuel.Points;
                        brique.GetComponentInChildren<SpriteRenderer>().color = typeActuel.color;
                    }

                    // Décalage horizontal pour la prochaine brique
                    currentX += spacingX;
                }
            }
        }

    }
}

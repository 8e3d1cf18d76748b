/*
 * Recolours or heat-maps a sprite laid out as a three-by-three grid of cells, each about 171
 * pixels wide inside a 512-pixel square. UpdateTexture and UpdateHeatmap first store the Image's
 * current sprite texture in copiedTexture as the source. CopyTexture2D or DrawHeatmap then builds
 * a fresh point-filtered texture in the texture field and fills every cell through paintRegion or
 * copyRegion. Those helpers read copiedTexture and write texture, so both fields must be set
 * before they run. The applied result is wrapped in a new sprite that replaces the Image's old
 * one.
 */
using UnityEngine;
using System;
using System.IO;
using UnityEngine.UI;
 
public class SpriteRecolor : MonoBehaviour {
 
    /// <summary>
    /// Output texture under construction; each CopyTexture2D or DrawHeatmap call replaces it, and
    /// paintRegion and copyRegion write into it.
    /// </summary>
    Texture2D texture;
    /// <summary>
    /// Source pixels; set by UpdateTexture or UpdateHeatmap, and must be non-null before either
    /// public drawing method runs.
    /// </summary>
    Texture2D copiedTexture;
 
    /// <summary>
    /// Maps colorNum 0 to 7 to a fill colour, with any other value falling back to blue. It then
    /// handles each of the nine cells: if the sample pixel near the cell's centre is exactly blue
    /// (every channel equal, alpha included), the cell's interior is filled and its border copied;
    /// otherwise the whole cell is copied unchanged.
    /// </summary>
    public Texture2D CopyTexture2D(int colorNum) {
        texture = new Texture2D(copiedTexture.width, copiedTexture.height);
        texture.filterMode = FilterMode.Point;
        texture.wrapMode = TextureWrapMode.Clamp;
         
         Color color;
         switch(colorNum) {
            case 0:
                color = Color.black;
                break;
            case 1:
                color = Color.blue;
                break;
            case 2:
                color = Color.cyan;
                break;
            case 3:
                color = Color.green;
                break;
            case 4:
                color = Color.yellow;
                break;
            case 5:
                color = new Color(1f, .4f, 0f);
                break;
            case 6:
                color = Color.red;
                break;
            case 7:
                color = Color.magenta;
                break;
            default:
                color = Color.blue;
                break;
         }

         // Sample coordinates 100, 250 and 420 fall inside the painted interiors of the first,
         // second and third bands, so a repainted cell shows its new colour at the sample point.
         Color pixel = copiedTexture.GetPixel(100,100);
         if(pixel.Equals(Color.blue)) {     //checks for custom color portion
            paintRegion(25, 161, 25, 161, 0, 171, 0, 171, color);
         }
         else {
            copyRegion(0, 171, 0, 171);
         }

         pixel = copiedTexture.GetPixel(250,100);
         if(pixel.Equals(Color.blue)) {     //checks for custom color portion
            paintRegion(180, 332, 25, 161, 171, 341, 0, 171, color);
         }
         else {
            copyRegion(171, 341, 0, 171);
         }

         pixel = copiedTexture.GetPixel(420,100);
         if(pixel.Equals(Color.blue)) {     //checks for custom color portion
            paintRegion(351, 486, 25, 161, 341, 512, 0, 171, color);
         }
         else {
            copyRegion(341, 512, 0, 171);
         }

         pixel = copiedTexture.GetPixel(100, 250);
         if(pixel.Equals(Color.blue)) {     //checks for custom color portion
            paintRegion(25, 161, 180, 332, 0, 171, 171, 341, color);
         }
         else {
            copyRegion(0, 171, 171, 341);
         }

         pixel = copiedTexture.GetPixel(250, 250);
         if(pixel.Equals(Color.blue)) {     //checks for custom color portion
            paintRegion(180, 332, 180, 332, 171, 341, 171, 341, color);
         }
         else {
            copyRegion(171, 341, 171, 341);
         }

         pixel = copiedTexture.GetPixel(420, 250);
         if(pixel.Equals(Color.blue)) {     //checks for custom color portion
            paintRegion(351, 486, 180, 332, 341, 512, 171, 341, color);
         }
         else {
            copyRegion(341, 512, 171, 341);
         }

         pixel = copiedTexture.GetPixel(100, 420);
         if(pixel.Equals(Color.blue)) {     //checks for custom color portion
            paintRegion(25, 161, 351, 486, 0, 171, 341, 512, color);
         }
         else {
            copyRegion(0, 171, 341, 512);
         }

         pixel = copiedTexture.GetPixel(250, 420);
         if(pixel.Equals(Color.blue)) {     //checks for custom color portion
            paintRegion(180, 332, 351, 486, 171, 341, 341, 512, color);
         }
         else {
            copyRegion(171, 341, 341, 512);
         }

         pixel = copiedTexture.GetPixel(420,420);
         if(pixel.Equals(Color.blue)) {     //checks for custom color portion
            paintRegion(351, 486, 351, 486, 341, 512, 341, 512, color);
         }
         else {
            copyRegion(341, 512, 341, 512);
         }

        //Then Apply does the actual copy which is very slow
        texture.Apply();
        return texture;
    }

    /// <summary>
    /// Writes every pixel with xStart &lt;= x &lt; xEnd and yStart &lt;= y &lt; yEnd. Pixels
    /// strictly between xLeft and xRight and strictly between yTop and yBottom get color; the rest
    /// are copied from copiedTexture. For example, bounds 25 and 161 colour x from 26 to 160,
    /// leaving a copied border of 26 pixels on the low side and 10 on the high side of a 0 to 171
    /// cell.
    /// </summary>
    void paintRegion(int xLeft, int xRight, int yTop, int yBottom, int xStart, int xEnd, int yStart, int yEnd, Color color) {
         for(var y = yStart; y < yEnd; y++) {
            for(var x = xStart; x < xEnd; x++) {
               if(x > xLeft && x < xRight && y > yTop && y < yBottom) {     //checks for custom color portion
                  texture.SetPixel(x,y,color);
               }
               else {
                  texture.SetPixel(x,y,copiedTexture.GetPixel(x,y));
               }
            }
         }
    }

     /// <summary>
     /// Copies the half-open block xStart..xEnd by yStart..yEnd pixel for pixel from copiedTexture
     /// into texture.
     /// </summary>
     void copyRegion(int xStart, int xEnd, int yStart, int yEnd) {
        for(var y = yStart; y < yEnd; y++) {
            for(var x = xStart; x < xEnd; x++) {
                    texture.SetPixel(x,y,copiedTexture.GetPixel(x,y));
            }
        }
    }

     /// <summary>
     /// Needs at least nine counts. Every cell's interior is painted: a positive count gives red
     /// with alpha count/max, and zero or a negative count gives white. The border is always copied
     /// from the source.
     /// </summary>
     public Texture2D DrawHeatmap(int[] mapElements) {
        // Starting max at 1 keeps the division from being by zero when no count is positive. Its
        // float type makes count/max a fractional alpha; for example, a count of 3 with a largest
        // count of 6 gives alpha 0.5.
        float max = 1;
        texture = new Texture2D(copiedTexture.width, copiedTexture.height);
        texture.filterMode = FilterMode.Point;
        texture.wrapMode = TextureWrapMode.Clamp;
        for(int i = 8; i >= 0; i--) {
            if(mapElements[i] > max) {
                max = mapElements[i];
            }
        }
         // Indices run right to left within each band: 2, 1, 0 for the first band, 5, 4, 3 for the
         // second and 8, 7, 6 for the third.
         if(mapElements[2] > 0) {    //check for hits
            paintRegion(25, 161, 25, 161, 0, 171, 0, 171, new Color(1f, 0, 0, (mapElements[2]/max)));
         }
         else {
            paintRegion(25, 161, 25, 161, 0, 171, 0, 171, Color.white);
         }

         if(mapElements[1] > 0) {    //check for hits
            paintRegion(180, 332, 25, 161, 171, 341, 0, 171, new Color(1f, 0, 0, (mapElements[1]/max)));
         }
         else {
            paintRegion(180, 332, 25, 161, 171, 341, 0, 171, Color.white);
         }

         if(mapElements[0] > 0) {    //check for hits
            paintRegion(351, 486, 25, 161, 341, 512, 0, 171, new Color(1f, 0, 0, (mapElements[0]/max)));
         }
         else {
            paintRegion(351, 486, 25, 161, 341, 512, 0, 171, Color.white);
         }

          if(mapElements[5] > 0) {    //check for hits
            paintRegion(25, 161, 180, 332, 0, 171, 171, 341,  new Color(1f, 0, 0, (mapElements[5]/max)));
         }
         else {
            paintRegion(25, 161, 180, 332, 0, 171, 171, 341, Color.white);
         }

         if(mapElements[4] > 0) {    //check for hits
            paintRegion(180, 332, 180, 332, 171, 341, 171, 341, new Color(1f, 0, 0, (mapElements[4]/max)));
         }
         else {
            paintRegion(180, 332, 180, 332, 171, 341, 171, 341, Color.white);
         }

         if(mapElements[3] > 0) {    //check for hits
            paintRegion(351, 486, 180, 332, 341, 512, 171, 341, new Color(1f, 0, 0, (mapElements[3]/max)));
         }
         else {
            paintRegion(351, 486, 180, 332, 341, 512, 171, 341,  Color.white);
         }

         if(mapElements[8] > 0) {    //check for hits
            paintRegion(25, 161, 351, 486, 0, 171, 341, 512, new Color(1f, 0, 0, (mapElements[8]/max)));
         }
         else {
            paintRegion(25, 161, 351, 486, 0, 171, 341, 512, Color.white);
         }

         if(mapElements[7] > 0) {    //check for hits
            paintRegion(180, 332, 351, 486, 171, 341, 341, 512, new Color(1f, 0, 0, (mapElements[7]/max)));
         }
         else {
            paintRegion(180, 332, 351, 486, 171, 341, 341, 512, Color.white);
         }

         if(mapElements[6] > 0) {    //check for hits
            paintRegion(351, 486, 351, 486, 341, 512, 341, 512, new Color(1f, 0, 0, (mapElements[6]/max)));
         }
         else {
            paintRegion(351, 486, 351, 486, 341, 512, 341, 512, Color.white);
         }

        //Then Apply does the actual copy which is very slow
        texture.Apply();
        return texture;
    }

    /// <summary>
    /// Takes the Image's current sprite texture as the source, so a later call reads the texture an
    /// earlier call produced. A cell whose sample pixel was already painted a non-blue colour is
    /// therefore only copied. The new sprite reuses the old rect with a top-left pivot (0, 1) and
    /// keeps the old name.
    /// </summary>
    public void UpdateTexture(int color) {
        copiedTexture = gameObject.GetComponent<Image>().sprite.texture;
        Texture2D newTexture = CopyTexture2D(color);
        Image image = GetComponent<Image>();
        string name = image.sprite.name;
        image.sprite = Sprite.Create(newTexture, image.sprite.rect, new Vector2(0, 1));
        image.sprite.name = name;
        image.material.mainTexture = newTexture;
    }

     /// <summary>
     /// Same replacement steps as UpdateTexture, with the heat map drawn from map instead of a
     /// recolour.
     /// </summary>
     public void UpdateHeatmap(int[] map) {
        copiedTexture = gameObject.GetComponent<Image>().sprite.texture;
        Texture2D newTexture = DrawHeatmap(map);
        Image image = GetComponent<Image>();
        string name = image.sprite.name;
        image.sprite = Sprite.Create(newTexture, image.sprite.rect, new Vector2(0, 1));
        image.sprite.name = name;
        image.material.mainTexture = newTexture;
    }
}

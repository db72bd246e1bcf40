/*
 * Applies chosen materials to the board, puck and two paddles. SetRender changes one element and
 * records its index in gc.actualOptions so that SaveData stores it. WriteMGraphics applies all
 * four indexes from a loaded options object without writing anything back.
 */
using UnityEngine;
using System.Collections.Generic;

public enum GraphicElement {Board, Puk, Player_1, Player_2}

public class GraphicCon : MonoBehaviour {

	public GameController gc;
	public Renderer boardRenderer;
	public Renderer pukRenderer;
	public List<Material> boardMaterialsList;
	public List<Material> pukMaterialsList;
	public List<Material> padMaterialsList;
	/// <summary>
	/// Index 0 is Player_1's paddle and index 1 is Player_2's; both paddles draw from
	/// padMaterialsList.
	/// </summary>
	public Renderer[] padRenderer = new Renderer[2];


	public void SetRender (GraphicElement element, int indexMat) {
		switch (element) {
		case GraphicElement.Board:
			boardRenderer.sharedMaterial = boardMaterialsList[indexMat];
			gc.actualOptions.graphBoard = indexMat;
			break;
		case GraphicElement.Puk:
			pukRenderer.sharedMaterial = pukMaterialsList[indexMat];
			gc.actualOptions.graphPuk = indexMat;
			break;
		case GraphicElement.Player_1:
			padRenderer[0].sharedMaterial = padMaterialsList[indexMat];
			gc.actualOptions.graphPad_1 = indexMat;
			break;
		case GraphicElement.Player_2:
			padRenderer[1].sharedMaterial = padMaterialsList[indexMat];
			gc.actualOptions.graphPad_2 = indexMat;
			break;
		}
	}
	public void WriteMGraphics (OptionsData options) {
		boardRenderer.sharedMaterial = boardMaterialsList[options.graphBoard];
		pukRenderer.sharedMaterial = pukMaterialsList[options.graphPuk];
		padRenderer[0].sharedMaterial = padMaterialsList[options.graphPad_1];
		padRenderer[1].sharedMaterial = padMaterialsList[options.graphPad_2];
	}

}

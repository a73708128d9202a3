/*
 * Shows error text as a menu that gives focus back to its parent menu when it closes. Each message
 * line is drawn in yellow over a translucent dark-red panel. A translucent black sheet covers the
 * whole clipped play area behind the panel. Pressing OK or Cancel reactivates the parent (if there
 * is one) and disposes both sprites.
 */
using System.Drawing;
using SdlDotNet.Graphics;
using Tao.OpenGl;
using SdlDotNet.Audio;

namespace sample{
	class ErrorDialog : MenuList{
		Sprite back, black;
		MenuList parent;
		public ErrorDialog(MenuList parent, float x, float y, float z, string[] errorMessage, int priority):base(errorMessage.Length, 0, 0, priority){
			this.parent = parent;
			// The panel height is 20 per line plus 40 of padding; for example, 3 lines give a
			// height of 100.
			back = new Sprite(x, y, z, Sprite.WhitePlain, 0, 0, 0.75f, AlphaOptions.normal, 240f , menuTexts.Length*20+40, false);
			back.Red = back.Green = back.Blue = 0f;
			// All channels are cleared first, then only red is raised, which gives a dark red
			// panel.
			back.Red = 0.5f;
			// This sprite fills the clipped area one z step below the panel and dims everything
			// beneath the dialog.
			black = new Sprite(sample.clipped.Left+sample.clipped.Width/2, sample.clipped.Top+sample.clipped.Height/2, z-1f, Sprite.WhitePlain, 0, 0, 0.75f, AlphaOptions.normal, sample.clipped.Width, sample.clipped.Height, false);
			black.Red = black.Green = black.Blue = 0f;
			for(int i=0; i<menuTexts.Length; i++){
				menuTexts[i] = new FloatingText(x, y+10+(-i + menuTexts.Length/2f - 0.5f)*20, errorMessage[i], Align.center);
				menuTexts[i].Color = Color.Yellow;
				menuTexts[i].Z = z+1;
			}
		}
		
		protected override void succ(){
			base.succ();
			if(Input.inputState.Button[Button.Cancel] == 1 || Input.inputState.Button[Button.OK] == 1){
				if(parent != null) parent.activate();
				Die();
			}
		}
		
		/// <summary>
		/// The base cleanup runs first, then the two sprites this class created are released.
		/// </summary>
		protected override void Die(){
			base.Die();
			back.Dispose();
			black.Dispose();
		}
	}
}

/*
 * Builds the Explore page's element tree at run time from its XAML, then binds named elements to
 * fields of the same names so the rest of the page's code can reach them. Loading comes first
 * because every later step searches the name scope that the load creates. Each lookup after that
 * is independent: it takes one exact name and one expected type, and stores the result in one
 * field. The lookups run in groups that follow the page's sections: the main board and stats, item
 * comparison, a forty-tile path, the champion and mob images, status bars, loot and equipment
 * slots, and the tutorial, options, fight, ad, perk and summary grids.
 */
namespace loopChamp.Views {
    public partial class Explore : global::Xamarin.Forms.ContentPage {
        
        /// <summary>
        /// Loads the markup into this instance and then resolves each named element with
        /// FindByName, storing it in the matching field. Adding a named element to the markup needs
        /// a new field and a new lookup here. Renaming one means changing its string literal as
        /// well, because nothing links the string to the markup at build time. A mismatch shows up
        /// only when the page runs.
        /// </summary>
        private void __InitComponentRuntime() {
            // Parses the markup tied to the Explore type and applies it to this page, which
            // creates the child elements and registers their x:Name values in the page's name
            // scope. If any assignment below were moved above this call, it would not find its
            // element.
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(Explore));
            // From here on, each lookup searches by exact name. When no element carries the name,
            // FindByName yields null and the field stays null, so a typo shows up later as a
            // NullReferenceException wherever the field is used.
            this.mainGrid = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Grid>(this, "mainGrid");
            // The type argument has to agree with the element's real type in the markup, here
            // Image, because the found object is cast to it before being stored.
            this.mainGridImage = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Image>(this, "mainGridImage");
            // Opens the stats panel: a Grid and its background Image, then sixteen Labels that
            // pair up by name, such as maxHPlbl with maxHPval and power with powerval.
            this.statsGrid = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Grid>(this, "statsGrid");
            this.statback = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Image>(this, "statback");
            // Each half of a pair is its own field and needs its own lookup. Dropping one leaves
            // that field null even though its partner resolves.
            this.maxHPlbl = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "maxHPlbl");
            this.maxHPval = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "maxHPval");
            this.power = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "power");
            this.powerval = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "powerval");
            this.defense = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "defense");
            this.defval = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "defval");
            // The remaining pairs follow the same lbl and val naming, except that defense pairs
            // with defval in the lines above.
            this.AOElbl = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "AOElbl");
            this.AOEval = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "AOEval");
            this.avoidlbl = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "avoidlbl");
            this.avoidval = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "avoidval");
            this.lifeGainlbl = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "lifeGainlbl");
            this.lifeGainval = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "lifeGainval");
            this.magiclbl = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "magiclbl");
            this.magicval = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "magicval");
            this.magicShieldlbl = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "magicShieldlbl");
            this.magicShieldval = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "magicShieldval");
            // The comparison section starts here: two background Images, then selLabel and eqLabel
            // with the two description Labels lootDesc and equipedDesc.
            this.compareBack = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Image>(this, "compareBack");
            this.compareBack2 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Image>(this, "compareBack2");
            this.selLabel = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "selLabel");
            this.eqLabel = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "eqLabel");
            this.lootDesc = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "lootDesc");
            this.equipedDesc = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "equipedDesc");
            // statsEquip is a separate Grid from statsGrid above, and each is looked up by its own
            // name.
            this.statsEquip = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Grid>(this, "statsEquip");
            // pathGrid is followed by forty ImageButtons named grid1 through grid40. These are
            // individual fields, not a collection, so any code that treats them as a sequence has
            // to list them itself.
            this.pathGrid = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Grid>(this, "pathGrid");
            // Only the string carries the tile's number. Nothing here derives a row, column or
            // position from it, so where each tile sits is decided entirely by the markup.
            this.grid1 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ImageButton>(this, "grid1");
            this.grid2 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ImageButton>(this, "grid2");
            this.grid3 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ImageButton>(this, "grid3");
            this.grid4 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ImageButton>(this, "grid4");
            this.grid5 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ImageButton>(this, "grid5");
            this.grid6 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ImageButton>(this, "grid6");
            this.grid7 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ImageButton>(this, "grid7");
            this.grid8 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ImageButton>(this, "grid8");
            this.grid9 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ImageButton>(this, "grid9");
            this.grid10 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ImageButton>(this, "grid10");
            this.grid11 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ImageButton>(this, "grid11");
            this.grid12 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ImageButton>(this, "grid12");
            this.grid13 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ImageButton>(this, "grid13");
            this.grid14 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ImageButton>(this, "grid14");
            this.grid15 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ImageButton>(this, "grid15");
            this.grid16 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ImageButton>(this, "grid16");
            this.grid17 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ImageButton>(this, "grid17");
            this.grid18 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ImageButton>(this, "grid18");
            this.grid19 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ImageButton>(this, "grid19");
            // The tile lookups continue unchanged to grid40. Adding a forty-first tile would need
            // a markup element, a field and a line here.
            this.grid20 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ImageButton>(this, "grid20");
            this.grid21 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ImageButton>(this, "grid21");
            this.grid22 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ImageButton>(this, "grid22");
            this.grid23 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ImageButton>(this, "grid23");
            this.grid24 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ImageButton>(this, "grid24");
            this.grid25 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ImageButton>(this, "grid25");
            this.grid26 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ImageButton>(this, "grid26");
            this.grid27 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ImageButton>(this, "grid27");
            this.grid28 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ImageButton>(this, "grid28");
            this.grid29 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ImageButton>(this, "grid29");
            this.grid30 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ImageButton>(this, "grid30");
            this.grid31 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ImageButton>(this, "grid31");
            this.grid32 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ImageButton>(this, "grid32");
            this.grid33 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ImageButton>(this, "grid33");
            this.grid34 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ImageButton>(this, "grid34");
            this.grid35 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ImageButton>(this, "grid35");
            this.grid36 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ImageButton>(this, "grid36");
            this.grid37 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ImageButton>(this, "grid37");
            this.grid38 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ImageButton>(this, "grid38");
            this.grid39 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ImageButton>(this, "grid39");
            this.grid40 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ImageButton>(this, "grid40");
            // champ and the ten Images mobi1 to mobi10 are typed as Image, which has no Clicked
            // event of its own, unlike the ImageButton tiles above.
            this.champ = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Image>(this, "champ");
            this.mobi1 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Image>(this, "mobi1");
            this.mobi2 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Image>(this, "mobi2");
            this.mobi3 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Image>(this, "mobi3");
            this.mobi4 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Image>(this, "mobi4");
            this.mobi5 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Image>(this, "mobi5");
            this.mobi6 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Image>(this, "mobi6");
            this.mobi7 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Image>(this, "mobi7");
            this.mobi8 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Image>(this, "mobi8");
            this.mobi9 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Image>(this, "mobi9");
            this.mobi10 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Image>(this, "mobi10");
            // The status section mixes Labels with two ProgressBars, corruptionProg and
            // healthProg. A ProgressBar's Progress is a double held in the range 0 to 1, so a
            // value such as 30 out of 120 has to be given as 0.25.
            this.loopLbl = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "loopLbl");
            this.perksLbl = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "perksLbl");
            this.corruptionLbl = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "corruptionLbl");
            this.corruptionProg = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ProgressBar>(this, "corruptionProg");
            this.corruptionVal = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "corruptionVal");
            // playerLbl, healthProg and playerHPVal form the second label, bar and value group,
            // matching corruptionLbl, corruptionProg and corruptionVal above.
            this.playerLbl = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "playerLbl");
            this.healthProg = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ProgressBar>(this, "healthProg");
            this.playerHPVal = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "playerHPVal");
            // equipButton and castButton are ImageButtons, and helplbl is the Label that follows
            // them.
            this.equipButton = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ImageButton>(this, "equipButton");
            this.castButton = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ImageButton>(this, "castButton");
            this.helplbl = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "helplbl");
            // Five loot slots, loot1 to loot5, each an ImageButton with its own field, in the same
            // style as the path tiles.
            this.loot1 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ImageButton>(this, "loot1");
            this.loot2 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ImageButton>(this, "loot2");
            this.loot3 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ImageButton>(this, "loot3");
            this.loot4 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ImageButton>(this, "loot4");
            this.loot5 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ImageButton>(this, "loot5");
            // statsExplained is a single Label, separate from the stats panel's label pairs.
            this.statsExplained = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "statsExplained");
            // Seven pairs of ImageButtons follow. Each pair is a name and the same name with a
            // trailing o, for head, weapon, armor, shield, ring, boots and spell. Both members of
            // every pair are separate fields and both lookups are needed.
            this.headimg = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ImageButton>(this, "headimg");
            this.headimgo = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ImageButton>(this, "headimgo");
            this.weaponimg = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ImageButton>(this, "weaponimg");
            this.weaponimgo = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ImageButton>(this, "weaponimgo");
            this.armorimg = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ImageButton>(this, "armorimg");
            this.armorimgo = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ImageButton>(this, "armorimgo");
            this.shieldimg = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ImageButton>(this, "shieldimg");
            this.shieldimgo = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ImageButton>(this, "shieldimgo");
            this.ringimg = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ImageButton>(this, "ringimg");
            this.ringimgo = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ImageButton>(this, "ringimgo");
            this.bootsimg = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ImageButton>(this, "bootsimg");
            this.bootsimgo = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ImageButton>(this, "bootsimgo");
            this.spellimg = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ImageButton>(this, "spellimg");
            this.spellimgo = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ImageButton>(this, "spellimgo");
            // The tutorial elements mix types: tutPauseimg is an Image, while tutPauseLbl, tutBack
            // and tutLootLbl are Labels. Each type here has to follow the markup, and tutBack is a
            // Label even though the other background elements in this method are Images.
            this.tutPauseimg = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Image>(this, "tutPauseimg");
            this.tutPauseLbl = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "tutPauseLbl");
            this.tutBack = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "tutBack");
            this.tutLootLbl = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "tutLootLbl");
            // Three top-level ImageButtons: optionsBtn, pauseBtn and tutCloseBtn.
            this.optionsBtn = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ImageButton>(this, "optionsBtn");
            this.pauseBtn = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ImageButton>(this, "pauseBtn");
            this.tutCloseBtn = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ImageButton>(this, "tutCloseBtn");
            // eSelect and four Images named for the sides top, bottom, right and left, looked up
            // as five independent fields.
            this.eSelect = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Image>(this, "eSelect");
            this.esTop = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Image>(this, "esTop");
            this.esBottom = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Image>(this, "esBottom");
            this.esRight = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Image>(this, "esRight");
            this.esLeft = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Image>(this, "esLeft");
            // The options section: its Grid, two background Images, then the ImageButtons.
            this.optionsGrid = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Grid>(this, "optionsGrid");
            this.optionsBack1 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Image>(this, "optionsBack1");
            this.optionsBack2 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Image>(this, "optionsBack2");
            // removeAdsBtn and removeAdsBtnIos are both looked up with no condition. Both elements
            // therefore have to exist in the markup on every platform, or the absent one's field
            // stays null.
            this.removeAdsBtn = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ImageButton>(this, "removeAdsBtn");
            this.removeAdsBtnIos = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ImageButton>(this, "removeAdsBtnIos");
            this.restoreBtn = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ImageButton>(this, "restoreBtn");
            this.optionsClose = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ImageButton>(this, "optionsClose");
            // Four setting ImageButtons follow, and the four Labels after them match them by name:
            // Tutorial with TutLbl, WalkSpeed with WalkLbl, Pause with PauseLbl, and Mute with
            // MuteLbl.
            this.optionsTutorial = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ImageButton>(this, "optionsTutorial");
            this.optionsWalkSpeed = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ImageButton>(this, "optionsWalkSpeed");
            this.optionsPause = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ImageButton>(this, "optionsPause");
            this.optionsMute = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ImageButton>(this, "optionsMute");
            this.optionsTutLbl = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "optionsTutLbl");
            this.optionsWalkLbl = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "optionsWalkLbl");
            this.optionsPauseLbl = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "optionsPauseLbl");
            this.optionsMuteLbl = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "optionsMuteLbl");
            // The fight section: its Grid, a border Image and the fight Image, then a Label and
            // Image for the player.
            this.fightGrid = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Grid>(this, "fightGrid");
            this.fightBorder = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Image>(this, "fightBorder");
            this.fight = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Image>(this, "fight");
            this.playerFLbl = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "playerFLbl");
            this.playerF = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Image>(this, "playerF");
            // Three mob groups follow, each a Label and two Images with the same pattern: mobFLbl,
            // mobFaoe and mobF, then the same names with 2 and 3 inserted after mob.
            this.mobFLbl = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "mobFLbl");
            this.mobFaoe = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Image>(this, "mobFaoe");
            this.mobF = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Image>(this, "mobF");
            this.mob2FLbl = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "mob2FLbl");
            this.mob2Faoe = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Image>(this, "mob2Faoe");
            this.mob2F = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Image>(this, "mob2F");
            this.mob3FLbl = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "mob3FLbl");
            this.mob3Faoe = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Image>(this, "mob3Faoe");
            this.mob3F = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Image>(this, "mob3F");
            // Six result Labels come next. Three carry the names without the leading m
            // (magicResult, hitResult, healResult) and three with it (mMagicResult, mhitResult,
            // mhealResult). They are looked up in an interleaved order, which has no effect
            // because each lookup is independent.
            this.magicResult = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "magicResult");
            this.hitResult = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "hitResult");
            this.mhealResult = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "mhealResult");
            this.mMagicResult = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "mMagicResult");
            this.mhitResult = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "mhitResult");
            this.healResult = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "healResult");
            // closeFight is the only element in this method requested as a Xamarin.Forms.Button.
            // Every other tappable element here is an ImageButton, so handlers attached to this
            // field receive Button events.
            this.closeFight = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Button>(this, "closeFight");
            // These three names differ in the case of their S, and each string has to match its
            // x:Name exactly, since lookup is by exact name.
            this.mobFstatsBack = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Image>(this, "mobFstatsBack");
            this.mobFStatsHeader = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "mobFStatsHeader");
            this.mobFStats = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "mobFStats");
            // The ad section: its Grid, a background Image, an Image and a Label, then the two
            // ImageButtons watchAdBtn and noAdBtn.
            this.adsGrid = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Grid>(this, "adsGrid");
            this.adBack = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Image>(this, "adBack");
            this.adImage = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Image>(this, "adImage");
            this.adText = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "adText");
            this.watchAdBtn = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ImageButton>(this, "watchAdBtn");
            this.noAdBtn = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ImageButton>(this, "noAdBtn");
            // The perk assignment section: its Grid and a heading Label, then nine perk
            // ImageButtons from perkStrideBtn to perkUnkBtn, each a separate field.
            this.assignperkGrid = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Grid>(this, "assignperkGrid");
            this.aperkText = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "aperkText");
            this.perkStrideBtn = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ImageButton>(this, "perkStrideBtn");
            this.perkHasteBtn = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ImageButton>(this, "perkHasteBtn");
            this.perkDWBtn = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ImageButton>(this, "perkDWBtn");
            this.perkDemoBtn = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ImageButton>(this, "perkDemoBtn");
            this.perkWardBtn = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ImageButton>(this, "perkWardBtn");
            this.perkBalancedBtn = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ImageButton>(this, "perkBalancedBtn");
            this.perkBloodBtn = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ImageButton>(this, "perkBloodBtn");
            this.perkLuckyBtn = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ImageButton>(this, "perkLuckyBtn");
            this.perkUnkBtn = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ImageButton>(this, "perkUnkBtn");
            // Three description Labels, aperkDesc, aperkDesc2 and aperkDesc3, followed by two more
            // ImageButtons, aRandomPerk and aPerkReady.
            this.aperkDesc = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "aperkDesc");
            this.aperkDesc2 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "aperkDesc2");
            this.aperkDesc3 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "aperkDesc3");
            this.aRandomPerk = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ImageButton>(this, "aRandomPerk");
            this.aPerkReady = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ImageButton>(this, "aPerkReady");
            // A second perk section with its own Grid, distinct from assignperkGrid: a background
            // Image, an Image and a Label, then two ImageButtons and two Labels paired by number,
            // perk1Btn with perk1Text and perk2Btn with perk2Text.
            this.perkGrid = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Grid>(this, "perkGrid");
            this.perkBack = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Image>(this, "perkBack");
            this.perkImage = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Image>(this, "perkImage");
            this.perkText = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "perkText");
            this.perk1Btn = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ImageButton>(this, "perk1Btn");
            this.perk2Btn = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ImageButton>(this, "perk2Btn");
            this.perk1Text = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "perk1Text");
            this.perk2Text = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "perk2Text");
            // The summary section: its Grid and an Image, then three Label pairs named X and XVal
            // for loops, killed and damage dealt.
            this.summaryGrid = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Grid>(this, "summaryGrid");
            this.summaryI = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Image>(this, "summaryI");
            this.sumLoops = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "sumLoops");
            this.sumLoopsVal = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "sumLoopsVal");
            this.sumKilled = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "sumKilled");
            this.sumKilledVal = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "sumKilledVal");
            this.sumDmgDealt = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "sumDmgDealt");
            this.sumDmgDealtVal = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "sumDmgDealtVal");
            // The sumMob group has three elements instead of two, with an Image, sumMobI, between
            // its Label and its value Label.
            this.sumMob = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "sumMob");
            this.sumMobI = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Image>(this, "sumMobI");
            this.sumMobVal = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "sumMobVal");
            // The last lookup. Once the method returns, each field assigned above holds its
            // element, or null where no element had that name.
            this.sumClose = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ImageButton>(this, "sumClose");
        }
    }
}

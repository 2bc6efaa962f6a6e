/*
 * Handles this page's equipment and tile-placement flow: choosing a path or ethereal tile, showing
 * a loot item's stats beside the equipped item in the same slot, committing an equip, place or
 * removal, and rolling new loot after a fight. The string in equipButton.StyleId works as a mode
 * shared by every handler: UpdateTileInfo and UpdateItemInfo set it, TileClicked moves it from
 * "Tile", "Demo" or "eTile" to "Place", "Remove" or "ePlace", and EquipClicked branches on it.
 * State also passes through the fields selectedTile, selectedImageTile, tile, item and equipped,
 * so a tile must be selected before EquipClicked commits a placement. DropLoot works alone: it
 * picks a drop count, then a level, rarity and stats for each equipment drop, and passes the list
 * to PopulateLootBar.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static loopChamp.Helper.Artifacts;

namespace loopChamp.Views
{
    public partial class Explore : ContentPage
    {
        /// <summary>
        /// Marks tiles that can be demolished: path tiles that have a type other than "Fort" and no
        /// beings on them. With v true, each gets a thin border and is enabled again, because
        /// placing a tile disables its button. With v false, only the border is removed and
        /// IsEnabled stays as it is.
        /// </summary>
        private void HighlightSpecialPathTiles(bool v)
        {
            foreach (PathTile pT in _artifacts.PathTiles.Where(p => p.tileType != null && p.tileType != "Fort" && p.Beings.Count == 0))
            {
                // btnId must be the x:Name of an ImageButton in this page, since the FindByName
                // result is cast and used directly.
                var imgContainer = (ImageButton)this.FindByName(pT.btnId);
                imgContainer.BorderColor = Color.WhiteSmoke;
                if (v)
                {
                    imgContainer.BorderWidth = 0.3;
                    if (imgContainer.IsEnabled == false) { imgContainer.IsEnabled = true; }
                }
                else
                {
                    imgContainer.BorderWidth = 0;
                }
            }
        }
        /// <summary>
        /// Borders only the empty ethereal slots (no tileType) as places for an ethereal tile.
        /// Unlike HighlightSpecialPathTiles, it never changes IsEnabled.
        /// </summary>
        private void HighlightEPathTiles(bool v)
        {
            foreach (PathTile pT in _artifacts.EtherealTiles.Where(p => p.tileType == null))
            {
                var imgContainer = (ImageButton)this.FindByName(pT.btnId);
                imgContainer.BorderColor = Color.AntiqueWhite;
                if (v)
                {
                    imgContainer.BorderWidth = 0.3;
                }
                else
                {
                    imgContainer.BorderWidth = 0;
                }
            }
        }

        /// <summary>
        /// Each block below sets StyleId to a value that only its own condition accepts, so at most
        /// one block runs per click even though they are separate ifs.
        /// </summary>
        private void TileClicked(object sender, EventArgs e)
        {
            //highlight a tile and change placeholder image to equip button
            ESelectOff();
            // Path tile mode: selecting a tile turns the button into a place button and the mode
            // into "Place". A later click in "Place" mode just moves the selection.
            if (equipButton.StyleId == "Tile" || equipButton.StyleId == "Place")
            {
                // Clears the previous tile's border so that only one tile shows the blue
                // selection.
                if (selectedImageTile != null){selectedImageTile.BorderWidth = 0; }
                
                var imageButton = (ImageButton)sender;
                imageButton.BorderColor = Color.Blue;
                imageButton.BorderWidth = 2;
                // selectedTile keeps the ClassId, which EquipClicked later passes to FindByName
                // and matches against btnId, so each tile's ClassId must equal its element name.
                selectedTile = imageButton.ClassId;
                selectedImageTile = imageButton;
                equipButton.Source = "placeButton.png";
                equipButton.StyleId = "Place";  
            }
            // Demolition mode: same selection handling, but the button becomes a remove button and
            // the mode becomes "Remove".
            if (equipButton.StyleId == "Demo" || equipButton.StyleId == "Remove")
            {
                if (selectedImageTile != null) { selectedImageTile.BorderWidth = 0; }
                var imageButton = (ImageButton)sender;
                imageButton.BorderColor = Color.Blue;
                imageButton.BorderWidth = 2;
                selectedTile = imageButton.ClassId;
                selectedImageTile = imageButton;
                equipButton.Source = "removeButton.png";
                equipButton.StyleId = "Remove";
            }
            // Ethereal mode: as well as selecting the tile, it places the aura markers around the
            // chosen cell.
            if (equipButton.StyleId == "eTile" || equipButton.StyleId == "ePlace")
            {
                if (selectedImageTile != null) {
                    selectedImageTile.BorderWidth = 0;
                    //turn off aura
                    eSelect.IsVisible = false;
                }

                var imageButton = (ImageButton)sender;
                imageButton.BorderColor = Color.Blue;
                imageButton.BorderWidth = 2;
                selectedTile = imageButton.ClassId;
                // The ClassId is expected to be "grid" followed by a cell number, for example
                // "grid7" gives 7. Any other suffix makes int.Parse throw a FormatException.
                int gridnum = int.Parse(selectedTile.Replace("grid", ""));
                selectedImageTile = imageButton;
                equipButton.Source = "placeButton.png";
                equipButton.StyleId = "ePlace";
                //draw aura around it
                 int currentGridRow = Grid.GetRow(selectedImageTile);
                int currentGridCol = Grid.GetColumn(selectedImageTile);
                Grid.SetRow(eSelect, currentGridRow);
                Grid.SetColumn(eSelect, currentGridCol);

                // Markers are drawn only for tiles whose influences flag is set.
                if (tile.influences)
                {
                    eSelect.IsVisible = true;
                    // For example, with maxCol 5, cell 3 gives above -2, so no top marker is drawn
                    // on the first row.
                    int above = gridnum - maxCol;
                    // For example, with maxCol 5 and maxRow 4, cell 18 gives below 23, which is
                    // more than 20, so no bottom marker is drawn on the last row.
                    int below = gridnum + maxCol;
                    //draw Top
                    if (above > 0)
                    {
                        Grid.SetRow(esTop, currentGridRow - 1);
                        Grid.SetColumn(esTop, currentGridCol);
                        esTop.IsVisible = true;
                    }
                    //draw Bottom
                    if (below <= maxCol * maxRow)
                    {
                        // The markers are placed with grid row and column arithmetic, while the
                        // above and below numbers only decide whether they are shown.
                        Grid.SetRow(esBottom, currentGridRow + 1);
                        Grid.SetColumn(esBottom, currentGridCol);
                        esBottom.IsVisible = true;
                    }
                    //draw right
                    if (currentGridCol + 1 <= maxCol)
                    {
                        // With maxCol 5, a tile in column 5 gives 6, which fails the check, so no
                        // right marker is drawn.
                        Grid.SetRow(esRight, currentGridRow);
                        Grid.SetColumn(esRight, currentGridCol + 1);
                        esRight.IsVisible = true;
                    }
                    //draw Left
                    if (currentGridCol - 1 > 0)
                    {
                        // The left check needs column minus one to be above 0, so a tile in column
                        // 1 never gets a left marker.
                        Grid.SetRow(esLeft, currentGridRow);
                        Grid.SetColumn(esLeft, currentGridCol - 1);
                        esLeft.IsVisible = true;
                    }

                }
            }
        }

        /// <summary>
        /// Copies the tapped loot button's ClassId and image into the shared tile. Stripping "File:
        /// " turns FileImageSource.ToString() output back into a plain file name.
        /// </summary>
        private void UpdateTileInfo(ImageButton btn)
        {
            tile.imageButtonId = btn.ClassId.ToString();
            tile.imgSource = btn.Source.ToString().Replace("File: ", "");
            lootDesc.Text = "Tile: " + tile.name + "\r\n" + tile.desc;

            // Takes its mode from the loot button's StyleId, for example "Tile", "eTile" or
            // "Demo", which TileClicked and EquipClicked then act on.
            equipButton.StyleId = btn.StyleId;
            equipButton.IsVisible = true;
            lootDesc.IsVisible = true;
        }

        private void UpdateItemInfo(ImageButton btn)
        {
            // Shows the loot panel and hides the equipped panel. GetEquippedDetails shows the
            // equipped panel again only when the slot is occupied.
            LootDetailShow(true);
            EquipDetailShow(false);

            item.imageButtonId = btn.ClassId.ToString();
            item.imgSource = btn.Source.ToString().Replace("File: ", "");
            string imgDesc = "";
            string rarityDesc = "Common";
            if (item != null)
            {
                rarityDesc = Helper.GetRarityString(item.rarity);
                lootDesc.TextColor = Helper.GetRarityColor(item.rarity);
                // Off-hand weapons get a different frame and a single name. The names are matched
                // with their trailing "\r\n", and the "Off-hand Weapon" check keeps the rename
                // stable when the item is shown again.
                if (item.slot == "Off-hand")
                {
                    if (item.name == "Dagger\r\n" || item.name == "Sword\r\n" || item.name == "Hammer\r\n" || item.name == "Off-hand Weapon")
                    {
                        item.name = "Off-hand Weapon";
                        compareBack.Source = "frameOffHand.png";
                    }
                    else
                    {
                        compareBack.Source = "frame.png";
                    }
                }
                else
                {
                    compareBack.Source = "frame.png";
                }

                // Each stat adds a line either way, blank when the stat is zero, so the rows line
                // up with the equipped panel, which uses the same order. A trailing "+" marks a
                // stat that beats the equipped item, for example defense 4 against 3 shows "
                // Def:4+".
                imgDesc = item.name + " \r\n" + rarityDesc + "\r\n Level:" + item.level;
                if (item.health > 0) { imgDesc += "\r\n HP:" + item.health+CompareLootToEquip(item,"health"); } else { imgDesc += "\r\n"; }
                if (item.avoid > 0) { imgDesc += "\r\n Avoid:" + item.avoid+ CompareLootToEquip(item, "avoid"); } else { imgDesc += "\r\n"; }
                if (item.aoe > 0) { imgDesc += "\r\n AOE:" + item.aoe + CompareLootToEquip(item, "aoe"); } else { imgDesc += "\r\n"; }
                if (item.lifeGain > 0) { imgDesc += "\r\n LifeGain:" + item.lifeGain + CompareLootToEquip(item, "lifeGain"); } else { imgDesc += "\r\n"; }
                if (item.defense > 0) { imgDesc += "\r\n Def:" + item.defense + CompareLootToEquip(item, "defense"); } else { imgDesc += "\r\n"; }
                if (item.magic > 0) { imgDesc += "\r\n Magic:" + item.magic + CompareLootToEquip(item, "magic"); } else { imgDesc += "\r\n"; }
                if (item.power > 0) { imgDesc += "\r\n Power:" + item.power + CompareLootToEquip(item, "power"); }
                
                lootDesc.Text = imgDesc;

                // "Equip" is not one of the tile modes, so EquipClicked sends it to its
                // item-equipping branch.
                equipButton.StyleId = "Equip";
                equipButton.IsVisible = true;
                // List.Find returns null when nothing is in the slot, and GetEquippedDetails then
                // leaves the equipped panel empty.
                var eqItem = equipped.Find(e => (e.slot == item.slot));
                GetEquippedDetails(eqItem);
            }
        }
        /// <summary>
        /// Builds the equipped item's text in the same row layout as the loot panel and compares it
        /// against the shared item field. Here a "+" means the equipped stat is the higher one.
        /// </summary>
        void GetEquippedDetails(Item eqItem)
        {
            string imgDesc = "";
            string rarityDesc = "Common";
            
            if (eqItem != null)
            {
                EquipDetailShow(true);
                rarityDesc = Helper.GetRarityString(eqItem.rarity);
                equipedDesc.TextColor = Helper.GetRarityColor(eqItem.rarity);
                imgDesc = eqItem.name + " \r\n" + rarityDesc + "\r\n Level:" + eqItem.level;
                if (eqItem.health > 0) { imgDesc += "\r\n HP:" + eqItem.health + CompareEquipToLoot(eqItem,item,"health"); } else { imgDesc += "\r\n"; }
                if (eqItem.avoid > 0) { imgDesc += "\r\n Avoid:" + eqItem.avoid + CompareEquipToLoot(eqItem, item, "avoid"); } else { imgDesc += "\r\n"; }
                if (eqItem.aoe > 0) { imgDesc += "\r\n AOE:" + eqItem.aoe + CompareEquipToLoot(eqItem, item, "aoe"); } else { imgDesc += "\r\n"; }
                if (eqItem.lifeGain > 0) { imgDesc += "\r\n LifeGain:" + eqItem.lifeGain + CompareEquipToLoot(eqItem, item, "lifeGain"); } else { imgDesc += "\r\n"; }
                if (eqItem.defense > 0) { imgDesc += "\r\n Def:" + eqItem.defense + CompareEquipToLoot(eqItem, item, "defense"); } else { imgDesc += "\r\n"; }
                if (eqItem.magic > 0) { imgDesc += "\r\n Magic:" + eqItem.magic + CompareEquipToLoot(eqItem, item, "magic"); } else { imgDesc += "\r\n"; }
                if (eqItem.power > 0) { imgDesc += "\r\n Power:" + eqItem.power + CompareEquipToLoot(eqItem, item, "power"); }
                
                equipedDesc.Text = imgDesc;
                equipedDesc.IsVisible = true;
            }
            else
            {
                // The panel stays hidden because UpdateItemInfo has already called
                // EquipDetailShow(false).
                equipedDesc.Text = "";
            }
        }
        /// <summary>
        /// Shows or hides the loot label, its frame and its description together.
        /// </summary>
        void LootDetailShow(bool v)
        {
            selLabel.IsVisible = v;
            compareBack.IsVisible = v;
            lootDesc.IsVisible = v;
        }
        /// <summary>
        /// Shows or hides the equipped label, its frame and its description together.
        /// </summary>
        void EquipDetailShow(bool v)
        {
            compareBack2.IsVisible = v;
            eqLabel.IsVisible = v;
            equipedDesc.IsVisible = v;
        }
        /// <summary>
        /// Returns "+" only when the loot stat is strictly higher than the stat of the item
        /// equipped in the same slot. Ties, lower values, an empty slot or an unknown stat name
        /// return "".
        /// </summary>
        string CompareLootToEquip(Item item, string stat)
        {
            var eqItem = equipped.Find(e => (e.slot == item.slot));
            if (eqItem != null)
            {
                switch (stat)
                {
                    case "health":
                        if (item.health > eqItem.health) { return "+"; }
                        
                        break;
                    case "avoid":
                        if (item.avoid > eqItem.avoid) { return "+"; }
                        break;
                    case "aoe":
                        if (item.aoe > eqItem.aoe) { return "+"; }
                        break;
                    case "lifeGain":
                        if (item.lifeGain > eqItem.lifeGain) { return "+"; }
                        break;
                    case "defense":
                        if (item.defense > eqItem.defense) { return "+"; }
                        break;
                    case "magic":
                        if (item.magic > eqItem.magic) { return "+"; }
                        break;
                    case "power":
                        if (item.power > eqItem.power) { return "+"; }
                        break;
                }
            }
            return "";
        }
        /// <summary>
        /// Mirror of CompareLootToEquip with the comparison reversed, so the two panels never both
        /// mark the same stat. If there is no loot item, it returns "".
        /// </summary>
        string CompareEquipToLoot(Item eqitem, Item item, string stat)
        {
            if (item != null)
            {
                switch (stat)
                {
                    case "health":
                        if (eqitem.health > item.health) { return "+"; }

                        break;
                    case "avoid":
                        if (eqitem.avoid > item.avoid) { return "+"; }
                        break;
                    case "aoe":
                        if (eqitem.aoe > item.aoe) { return "+"; }
                        break;
                    case "lifeGain":
                        if (eqitem.lifeGain > item.lifeGain) { return "+"; }
                        break;
                    case "defense":
                        if (eqitem.defense > item.defense) { return "+"; }
                        break;
                    case "magic":
                        if (eqitem.magic > item.magic) { return "+"; }
                        break;
                    case "power":
                        if (eqitem.power > item.power) { return "+"; }
                        break;
                }
            }
            return "";
        }
        /// <summary>
        /// Removes the border from every loot button except the one with the given ClassId. An id
        /// that matches none of the five clears all of them.
        /// </summary>
        void UnselectPreviousLoot(string classId)
        {
            if (loot1.ClassId==classId)
            {
                loot2.BorderWidth = 0;
                loot3.BorderWidth = 0;
                loot4.BorderWidth = 0;
                loot5.BorderWidth = 0;
            }else if(loot2.ClassId == classId)
            {
                loot1.BorderWidth = 0;
                loot3.BorderWidth = 0;
                loot4.BorderWidth = 0;
                loot5.BorderWidth = 0;
            }
            else if (loot3.ClassId == classId)
            {
                loot1.BorderWidth = 0;
                loot2.BorderWidth = 0;
                loot4.BorderWidth = 0;
                loot5.BorderWidth = 0;
            }
            else if (loot4.ClassId == classId)
            {
                loot1.BorderWidth = 0;
                loot2.BorderWidth = 0;
                loot3.BorderWidth = 0;
                loot5.BorderWidth = 0;
            }
            else if (loot5.ClassId == classId)
            {
                loot1.BorderWidth = 0;
                loot2.BorderWidth = 0;
                loot3.BorderWidth = 0;
                loot4.BorderWidth = 0;
            }
            else
            {
                loot1.BorderWidth = 0;
                loot2.BorderWidth = 0;
                loot3.BorderWidth = 0;
                loot4.BorderWidth = 0;
                loot5.BorderWidth = 0;
            }
        }
        private void EquipClicked(object sender, EventArgs e)
        {
            // "Tile" and "Demo" only prompt the player, and nothing is committed until TileClicked
            // changes the mode.
            if (equipButton.StyleId == "Tile")
            {
                helplbl.Text = "Select an open path tile.";
                helplbl.IsVisible = true;
            }
            if (equipButton.StyleId == "Demo")
            {
                helplbl.Text = "Select Tile to Remove.";

                helplbl.IsVisible = true;
            }
            // Commit branch: it needs selectedTile, which TileClicked set, because
            // FindByName(selectedTile) is cast and used directly.
            if (equipButton.StyleId == "Place" || equipButton.StyleId == "ePlace" || equipButton.StyleId == "Remove")
            {
                equipSp.Play();
                //turn off ethreal aura
                ESelectOff();
                var imageButton = (ImageButton)this.FindByName(selectedTile);
                // Demolition keeps the image here. The Remove block below restores the tile's
                // saved image instead.
                if (tile.name != "Demolition")
                {
                    imageButton.Source = tile.imgSource.ToString().Replace("File: ", "");
                }
                // Disables the tile so it cannot be picked again. HighlightSpecialPathTiles(true)
                // enables it again for demolition.
                imageButton.IsEnabled = false;
                //applying equip buff
                if (equipButton.StyleId == "Place")
                {
                    // spT is the same element that the next line updates. Its index in PathTiles
                    // is needed below to find the neighbouring tiles on the loop.
                    var spT = _artifacts.PathTiles.Find(p => p.btnId == selectedTile);
                    _artifacts.PathTiles.Find(p=>p.btnId== selectedTile).tileType = tile.name;
                    //remove highligh path
                    HighlightPathTiles(false);
                    //if it is special, clear the corrupt path
                    if (Helper.IsUnique(_artifacts.PathTiles,tile.name))
                    {
                        ClearCorrupt(_artifacts.PathTiles.IndexOf(spT));
                    }
                    //update corruption
                    corruptAmount = Helper.UpdateCorruptAmt(_artifacts.PathTiles);
                    // The corruption amount is recalculated from all path tiles after every
                    // placement and shown as a percentage, for example "40%".
                    corruptionVal.Text = string.Format("{0}%",corruptAmount);
                }
                if (equipButton.StyleId == "ePlace")
                {
                    // Each Plains or Mountain placed adds one to the heal or blacksmith counter,
                    // so the counters count placements.
                    _artifacts.EtherealTiles.Find(p => p.btnId == selectedTile).tileType = tile.name;
                    //remove highligh ethereal
                    HighlightEPathTiles(false);
                    //bonuses for healing and blacksmith positive
                    if (tile.name == "Plains")
                    {
                        healBuff++;
                    }
                    if (tile.name == "Mountain")
                    {
                        blackSmithBuff++;
                    }
                }
                if(equipButton.StyleId == "Remove") {
                    // Clearing tileType turns the tile back into plain path, and saveGameImage
                    // (which ClearCorrupt may have updated) gives its base picture.
                    _artifacts.PathTiles.Find(p => p.btnId == selectedTile).tileType = null;
                    imageButton.Source = _artifacts.PathTiles.Find(p => p.btnId == selectedTile).saveGameImage; 
                    imageButton.StyleId = null;
                    HighlightSpecialPathTiles(false);
                }
                //reset adit
                ResetLootInfo();
                
                //also need to remove from loot list
                FindLootToRemove(tile.imageButtonId);
                // List.Remove with a null argument, which Find returns when there is no match,
                // just returns false, so a missing entry leaves the list as it is.
                lootBarContainer.Remove(lootBarContainer.Find(p => (p.imageButtonId == tile.imageButtonId)));
                ReseedLootContainer();
            }
            else
            {
                // Runs for every mode other than Place, ePlace and Remove, and acts only when item
                // is set.
                if (item != null)
                {
                    equipSp.Play();
                    //remove from previous and place down this item
                    switch (item.slot)
                    {
                        case "Weapon":
                            // Each slot has its own paper-doll image. A slot name not listed here
                            // changes no image but is still equipped below.
                            weaponimgo.Source = item.imgSource.ToString().Replace("File: ", "");
                            break;
                        case "Helmet":
                            headimgo.Source = item.imgSource.ToString().Replace("File: ", "");
                            break;
                        case "Off-hand":
                            shieldimgo.Source = item.imgSource.ToString().Replace("File: ", "");
                            break;
                        case "Armour":
                            armorimgo.Source = item.imgSource.ToString().Replace("File: ", "");
                            break;
                        case "Ring":
                            ringimgo.Source = item.imgSource.ToString().Replace("File: ", "");
                            break;
                        case "Boots":
                            bootsimgo.Source = item.imgSource.ToString().Replace("File: ", "");
                            break;
                    }
                    //reset display
                    ResetLootInfo();
                    //remove
                    var eqItem = equipped.Find(eq => (eq.slot == item.slot));
                    if (eqItem != null)
                    {
                        // Outgoing stats are removed before the item leaves the list, and only
                        // then is the new item added, so the two are never counted together.
                        UpdateStats(eqItem, 0);
                        equipped.Remove(eqItem);
                    }
                    //check perks and add stat bonuses
                    item = ApplyItemPerks(item);
                    //put new equip
                    equipped.Add(item);
                    UpdateStats(item, 1);

                    //remove item from bar and populate the rest.
                    FindLootToRemove(item.imageButtonId);
                    lootBarContainer.Remove(lootBarContainer.Find(p=>p.imageButtonId==item.imageButtonId));
                    ReseedLootContainer();
                }
            }
        }

        /// <summary>
        /// Clears corruption from the tiles on either side of index. The path is a loop, so the
        /// ends wrap: with 12 tiles, index 0 gives prev 11 and next 1, and index 11 gives next 0.
        /// </summary>
        private void ClearCorrupt(int index)
        {
            var next = index + 1;
            if (next > _artifacts.PathTiles.Count - 1) { next = 0; }
            var prev = index - 1;
            if (prev < 0) { prev = _artifacts.PathTiles.Count - 1; }
            var tileNext = _artifacts.PathTiles[next];
            if (Helper.IsCorrupt(tileNext))
            {
                var pT = (ImageButton)this.FindByName(tileNext.btnId);
                var srcImg = pT.Source.ToString().Replace("File: ", "");
                // Dropping the first character of the file name gives the uncorrupted image. It is
                // written both to the button and to saveGameImage, so Remove and saved games show
                // the cleared tile.
                pT.Source = srcImg.Substring(1);  
                tileNext.saveGameImage = srcImg.Substring(1);

            }
            var tilePrev = _artifacts.PathTiles[prev];
            if (Helper.IsCorrupt(tilePrev))
            {
                var pT = (ImageButton)this.FindByName(tilePrev.btnId);
                var srcImg = pT.Source.ToString().Replace("File: ", "");
                pT.Source = srcImg.Substring(1);
                tilePrev.saveGameImage = srcImg.Substring(1);
            }
        }

        /// <summary>
        /// Adds weapon perk bonuses, truncated to an int but at least 1. For example, Warden on a
        /// hammer with power 25 adds 2 (2.5 truncated) to make 27, and with power 5 adds 1.
        /// Balanced on a sword with power 7 and defense 0 gives 10 and 1. The checks read the item
        /// field, and only the "Weapon" slot qualifies, so off-hand weapons get no perk.
        /// </summary>
        Item ApplyItemPerks(Item _item)
        {
            int addStat;
            if (SelectedPerks.Exists(p=>p.Name == "Warden") && item.name.Contains("Hammer") && item.slot == "Weapon")
            {
                addStat = (int)(item.power * .10);
                if (addStat <= 0) { addStat = 1; }
                item.power += addStat;
            }
            if (SelectedPerks.Exists(p => p.Name == "Balanced") && item.name.Contains("Sword") && item.slot == "Weapon")
            {
                addStat = (int)(item.power *.5);
                if (addStat <= 0) { addStat = 1; }
                item.power += addStat;
                addStat = (int)(item.defense *.5);
                if (addStat <= 0) { addStat = 1; }
                item.defense += addStat;
            }
            if (SelectedPerks.Exists(p => p.Name == "Bloodthirst") && item.name.Contains("Dagger") && item.slot == "Weapon")
            {
                addStat = (int)(item.lifeGain * .5);
                if (addStat <= 0) { addStat = 1; }
                item.lifeGain += addStat;
            }
            
            return _item;
        }
        /// <summary>
        /// Returns the equip button and both panels to their idle state and clears the tile
        /// selection.
        /// </summary>
        void ResetLootInfo()
        {
            equipButton.Source = "equipButton.png";
            helplbl.IsVisible = false;
            lootDesc.Text = "";
            equipButton.IsVisible = false;
            equipedDesc.Text = "";
            LootDetailShow(false);
            EquipDetailShow(false);
            if (selectedTile != null)
            {
                ((ImageButton)this.FindByName(selectedTile)).BorderWidth = 0;
                selectedTile = null;
                
            }
        }
        /// <summary>
        /// Decides whether a fight drops loot and how much, then builds each equipment drop's
        /// level, rarity and stats before adding the list to the loot bar.
        /// </summary>
        public void DropLoot()
        {
            var diceRoll = new Random();

            //chances to drop
            int chance = 0;
            int nunToGenerate = 0;
            int modifier = 0;

            // Each enemy after the first adds 10, so 3 mobs give 20 and 1 mob gives 0.
            modifier = (mobCount - 1) * 10;//more enemies, better chance for drops
            // In loops 0 to 2 the modifier is replaced by a flat 25, whatever the mob count.
            if (loopCount < 3)
            {
               //flat bonus in the early loops
                modifier = 25;
            }
            // Next's upper bound is exclusive, so the roll is 1 to 100.
            chance = diceRoll.Next(1, 101);

            //if killed boss add 70
            if (killedBoss)
            {
                chance += 70;
            }
 
            // For example, a roll of 60 with a modifier of 20 gives 80, so 2 items drop. A boss
            // kill with a modifier of 0 gives at least 71, so at least 2 items drop.
            if (chance + modifier > 90) { nunToGenerate = 3; }
            else if (chance + modifier > 70) { nunToGenerate = 2; }
            else if (chance+modifier>25) { nunToGenerate = 1; }

            // A rewarded video always gives exactly one item, even when the roll would have given
            // 2 or 3.
            if(videoAdRewarded) { nunToGenerate = 1; } 

            if (nunToGenerate > 0)
            {
                //get the item to display
                var randomLoot = GrabRandomLoot(nunToGenerate);
                //check for any equipment
                bool anyEquipment = false;
                if(randomLoot.FindIndex(c => (c.lootType == "equipment")) > -1)
                {
                    anyEquipment = true;
                }

                if (anyEquipment)
                {
                    //give stats
                    foreach (Item itm in randomLoot.Where(l => l.lootType == "equipment"))
                    {
                        int levelMin = 1;
                        int levelMax = loopCount;
                        // Next(1, 100) gives 1 to 99, so 30 of the 99 values turn a weapon into an
                        // off-hand when dual wielding is on.
                        if (dualWeild && itm.slot == "Weapon" && diceRoll.Next(1, 100) > 69)
                        {
                            itm.slot = "Off-hand";
                        }
                        // Picks the level window by difficulty. For example, normal difficulty at
                        // loop 5 gives levels 3 to 4. Any value outside 0 to 5 keeps 1 to
                        // loopCount.
                        switch (highDifficulty)
                        {
                            //normal
                            case 0:
                                if (loopCount > 2)
                                {
                                levelMin = loopCount - 2;
                                levelMax = loopCount - 1;
                                }
                                else
                                {
                                    levelMin = loopCount;
                                    levelMax = loopCount;
                                }
                                break;
                            case 1:
                                levelMin = loopCount - 2;
                                levelMax = loopCount;
                                break;
                            case 2:
                                levelMin = loopCount - 2;
                                levelMax = loopCount;
                                break;
                            case 3:
                                levelMin = loopCount - 1;
                                levelMax = loopCount;
                                break;
                            case 4:
                                levelMin = loopCount;
                                levelMax = loopCount;
                                break;
                            case 5:
                                levelMin = loopCount;
                                levelMax = loopCount+1;
                                break;
                        }
                        // At low loops the windows go below 1, for example difficulty 1 at loop 1
                        // gives -1, so both bounds are raised to 1.
                        if(levelMin < 1) { levelMin = 1; }
                        if(levelMax < 1) { levelMax = 1; }


                        // The upper bound is exclusive, hence the +1. The rolled level is ignored
                        // when a video reward gives levelMax.
                        chance = diceRoll.Next(levelMin, levelMax + 1);
                        if (videoAdRewarded) { itm.level = levelMax; }
                        else { itm.level = chance; }
                        // Off-hand weapons ignore the rolled level and use half the loop count,
                        // rounded down: loop 5 gives 2, and loop 1 gives 0, which is raised to 1.
                        if (itm.slot == "Off-hand")
                        {
                            //ramp it down
                            if(itm.name.Contains("Sword"))
                            {
                                itm.level = loopCount / 2;
                            }
                            if (itm.name.Contains("Hammer"))
                            {
                                itm.level = loopCount / 2;
                            }
                            if (itm.name.Contains("Dagger"))
                            {
                                itm.level = loopCount / 2;
                            }
                            if (itm.name.Contains("Off-hand Weapon"))
                            {
                                itm.level = loopCount / 2;
                            }
                            if (itm.level < 1)
                            {
                                itm.level = 1;
                            }
                        }
                       
                        //chance of being uncommon to epic(1 to 3)
                        int Min = 0;
                        int Max = 0;
                        // Sets the rarity range by difficulty. Difficulty 5 always gives rarity 3,
                        // and difficulty 0 gives 0 or 1.
                        switch (highDifficulty)
                        {
                            case 5:
                                Min = 3;
                                Max = 3;
                                break;
                            case 4:
                                Min = 1;
                                Max = 3;
                                break;
                            case 3:
                                Min = 2;
                                Max = 2;
                                break;
                            case 2:
                                Min = 1;
                                Max = 2;
                                break;
                            case 1:
                                Min = 1;
                                Max = 1;
                                break;
                            case 0:
                                Min = 0;
                                Max = 1;
                                break;


                        }
                        // Higher levels widen the upgrade window below, for example level 4 gives
                        // a bonus of 6.
                        var badLuckBonus = (int)(itm.level * 1.5);
                        if (SelectedPerks.Exists(p => p.Name == "Lucky"))
                        {
                            // Lucky narrows the roll to 0 to 89, which makes the below-threshold
                            // checks more likely to pass.
                            chance = diceRoll.Next(0, 90);
                        }
                        else
                        {
                            chance = diceRoll.Next(0, 100);
                        }

                        //give a bonus for badluck make chance for a better rarity
                        itm.rarity = Min;
                        // Rarity starts at Min. Before loop 2 an upgrade roll needs chance below
                        // 25 minus the bonus (24 at level 1), and later it needs chance below 75
                        // plus the bonus. The upgrade roll itself can still land on Min.
                        if (loopCount < 2)
                        {
                            if (chance < 25 - badLuckBonus)
                            {
                                itm.rarity = diceRoll.Next(Min, Max + 1);
                            }
                        }
                        else if (chance < 75 + badLuckBonus)
                        {
                            itm.rarity = diceRoll.Next(Min, Max + 1);
                        }
                        //rewarded video gives the best rarity
                        if (videoAdRewarded) { itm.rarity = 3; }
                        //change the image
                        itm.imgSource = itm.imgSource.Replace(".png", Helper.GetRarityImage(itm.rarity)); 
                        //based on rarity give stats
                        for (int r = 1; r <= itm.rarity; r++)
                        {
                            // Each rarity level adds one stat roll from 1 to 62, so rarity 0 gets
                            // no stats, and rolls of 61 or 62 add nothing. Health starts at 5 on
                            // its first hit and rises by 2 after that.
                            chance = diceRoll.Next(1, 63);
                            if (chance < 10) { if(itm.health == 0) { itm.health = 5; } else { itm.health += 2;  } }
                            else if (chance < 20) { itm.avoid += 1; }
                            else if (chance < 30) { itm.lifeGain += 1; }
                            else if (chance < 40) { itm.defense += 1; }
                            else if (chance < 50) { itm.power += 1; }
                            else if (chance < 56) { itm.magic += 1; }
                            else if (chance < 61) { itm.aoe += 1; }
                        }
                        //and level
                        if (itm.level > 1)
                        {
                            // Level scaling: health, magic and power multiply by the level, while
                            // the others use factors that Convert.ToInt32 rounds to the nearest
                            // value, with halves going to the even number. For example, at level 4
                            // avoid 1 becomes 1 (1.4), lifeGain 1 becomes 2 (2.2) and defense 1
                            // becomes 2.
                            itm.health = itm.health * itm.level;
                            itm.avoid = Convert.ToInt32(itm.avoid * (itm.level * .35) );
                            itm.lifeGain = Convert.ToInt32(itm.lifeGain * (itm.level * .55));
                            itm.defense = Convert.ToInt32(itm.defense * (itm.level * .5));
                            itm.magic = itm.magic * itm.level;
                            itm.power = itm.power * itm.level;
                            itm.aoe = Convert.ToInt32(itm.aoe * (itm.level * .50));
                        }
                        
                    }
                }

                //add to bar
                PopulateLootBar(randomLoot);
                // The reward flag is cleared after use so the next drop rolls normally. A rewarded
                // drop always reaches this line, because it forces one item.
                videoAdRewarded = false;
            }
            
        }
    }
}

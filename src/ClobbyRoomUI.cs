using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Net;

#if !__IOS__ && !__ANDROID__
using Microsoft.Xna.Framework.GamerServices;
#endif

namespace Beat_Hazard_XNA
{
    public class ClobbyRoomUI
    {
        public ClobbyRoomUI()
        {
            openFromRanking = false; 
        }
        Game1 game;

        CUIMenu trackMenu;
        CUIMenu iconMenu;


        CUIMenuHoz modeMenu;
        CUIMenuHoz diffMenu;
        CUIMenuHoz intensityMenu;
        CUIMenuHoz perkMenu;

        int numPlayers;
        int menuMode;
        int currModeIdx;
        int currDiffIdx;
        int currIntensityIdx;
        int currPerkIdx; 
        bool quitQuestion;
        CUIMenu quitMenu;

        bool hostWaitingForClientToConnect;

        bool clientIsConnecting;
        bool clientIsConnected;
        float clientConnectingTimer;

        bool gameStarted;
        static float t1 = 1.0f;

        bool waitingForIcanPlayThisFile;

        bool resetRoom; 

        int clientTrackIdx;

        int currHostIdx; 

        int spotIdx; 

        int lastSelected; 

        float playTimer; 

        public bool openFromRanking; 

        void sendClientSong()
        {
            if(clientTrackIdx >= game.playerMgr.getNumSongSaves())
                return;
            
            CsongSave song = game.playerMgr.getSongSave(clientTrackIdx);
            
            int songLocation = 0;
            
            if(game.song.PCAvailable == false)
            {
                if(song.songSource == Enums.SongSource.PC)
                {
                    // dummy it up!
                    game.onlineMgr.sendRoomSongInfo("Dummy","0:00",clientTrackIdx,songLocation);
                }
                else
                {
                    game.onlineMgr.sendRoomSongInfo(song.title,song.duration,clientTrackIdx,songLocation);
                }
            }
            else
            {
                game.onlineMgr.sendRoomSongInfo(song.title,song.duration,clientTrackIdx,songLocation);
            }

            clientTrackIdx++;
        }

        void listPlayers()
        {
        }

        void startGameHost()
        {
            CmenuItem menuItem = trackMenu.getSelectedItem();
            CsongSave song = game.playerMgr.getSongSave(menuItem.getVal());
            
            game.music.setCurrSong(song, song.score, song.percentComplete);

            game.debugMsg("Starting Game As Host With Song = " + song.title);
            
            game.onlineMgr.sendRoomStartGameWithThisSong(trackMenu.getSelectIdx());

            
                game.gameIntensity = intensityMenu.getSelectedItem().getVal() / 100.0f;

                game.gameMgr.gameDifficulty = (Enums.Edifficulty)diffMenu.getSelectedItem().getVal();

                game.onlinePerkMode = (Enums.EperkMode)perkMenu.getSelectedItem().getVal();

                int mode = modeMenu.getSelectIdx();
                switch(mode)
                {
                    case(0):
                    {
                        game.head2head = false;
                        game.bossRush = false;
                        game.survivalMode = false;
                        break;
                    }
                    case(1):
                    {
                        game.head2head = true;
                        game.bossRush = false;
                        game.survivalMode = false;
                        break;
                    }
                    case(2):
                    {
                        game.head2head = false;
                        game.bossRush = true;
                        game.survivalMode = false;
                        game.gameMgr.gameDifficulty = Enums.Edifficulty.Edifficulty_Hard;
                        break;
                    }
                    case(3):
                    {
                        game.head2head = false;
                        game.bossRush = false;
                        game.survivalMode = true;
                        game.gameMgr.gameDifficulty = Enums.Edifficulty.Edifficulty_Hard;
                        break;
                    }
                }

                game.onlineMgr.sendGameDetails();

            game.onlineMgr.setOnlineMode(Enums.EonlineMode.EonlineMode_ReadyForSync);

            gameStarted = true; 
        }

        void processMenus()
        {
            if(quitQuestion == false)
            {
                trackMenu.process();
                iconMenu.process();

                modeMenu.process(); 
                diffMenu.process();
                intensityMenu.process();
                perkMenu.process(); 
            }

            if(game.lobbyMgr.isLobbyHost())
            {
                if(currHostIdx != trackMenu.getSelectIdx())
                {
                    currHostIdx = trackMenu.getSelectIdx(); 
                    game.onlineMgr.sendRoomMenuSelect(currHostIdx); 
                }
            }

            if((quitQuestion == false) && (game.lobbyMgr.isLobbyHost()))
            {
                if(game.inputMgr.input[0].isXPressed())
                {
                    if(menuMode == 0)
                    {
                        setMenuMode(1); 
                    }
                    else
                    {
                        setMenuMode(0); 
                    }
                }

                if(menuMode > 0)
                {
                    if(game.inputMgr.input[0].isUpPressed())
                    {
                        menuMode--; 

                        menuMode = Math.Max(1,menuMode); 

                        if((game.bossRush) || (game.survivalMode))
                        {
                            if(menuMode == 2)
                            {
                                menuMode--; 
                            }
                        }
                        
                        setMenuMode(menuMode);
                    }

                    if(game.inputMgr.input[0].isDownPressed())
                    {
                        menuMode++;

                        if((game.bossRush) || (game.survivalMode))
                        {
                            if(menuMode == 2)
                            {
                                menuMode++; 
                            }
                        }
                        
                        menuMode = Math.Min(4,menuMode); 
                        
                        setMenuMode(menuMode);
                    }
                }
            }

            if(game.lobbyMgr.isLobbyHost())
            {
                if(currModeIdx != modeMenu.getSelectIdx())
                {
                    currModeIdx = modeMenu.getSelectIdx();

                    string str = currModeIdx.ToString(); 

                    switch(currModeIdx)
                    {
                        case(0):
                        {
                            //CoOp
                            game.head2head = false;
                            game.bossRush = false;
                            game.survivalMode = false; 
                            currDiffIdx = -1; 
                            break;
                        }
                        case(1):
                        {
                            //Head 2 Head
                            game.head2head = true;
                            game.bossRush = false;
                            game.survivalMode = false; 
                            currDiffIdx = -1; 
                            break;
                        }
                        case(2):
                        {
                            //Boss Rush
                            game.head2head = false; 
                            game.bossRush = true; 
                            game.survivalMode = false; 
                            game.music.radioDuration = 60f * 24f * 60f; // one day
                             game.gameMgr.gameDifficulty = Enums.Edifficulty.Edifficulty_Hard;
                            break;
                        }
                        case(3):
                        {
                            //Survival Mode
                            game.head2head = false; 
                            game.bossRush = false; 
                            game.survivalMode = true; 
                            game.music.radioDuration = 60f * 24f * 60f; // one day
                             game.gameMgr.gameDifficulty = Enums.Edifficulty.Edifficulty_Hard;
                            break;
                        }
                    }

                    if((currModeIdx == 0) || (currModeIdx == 1))
                    {
                        diffMenu.setHidden(false); 
                    }
                    else
                    {
                        diffMenu.setHidden(true);
                    }

                    game.onlineMgr.sendGameDetails();

                    game.lobbyMgr.setLobbyData(game.gameMgr.gameDifficulty,(currModeIdx == 1));
                }

                if(currDiffIdx != diffMenu.getSelectIdx())
                {
                    currDiffIdx = diffMenu.getSelectIdx();

                    string str = currDiffIdx.ToString(); 

                    game.gameMgr.gameDifficulty = (Enums.Edifficulty)currDiffIdx;

                    game.onlineMgr.sendGameDetails();

                    game.lobbyMgr.setLobbyData(game.gameMgr.gameDifficulty,game.head2head);
                }

                if(currIntensityIdx != intensityMenu.getSelectIdx())
                {
                    currIntensityIdx = intensityMenu.getSelectIdx();

                    string str = currIntensityIdx.ToString(); 

                    game.gameIntensity = intensityMenu.getSelectedItem().getVal() / 100.0f;

                    game.onlineMgr.sendGameDetails();
                }

                if(currPerkIdx != perkMenu.getSelectIdx())
                {
                    currPerkIdx = perkMenu.getSelectIdx();

                    string str = currPerkIdx.ToString();

                    game.onlinePerkMode = (Enums.EperkMode)perkMenu.getSelectedItem().getVal();

                    game.onlineMgr.sendGameDetails();
                }
            }
        }

        void setMenuMode(int mode)
        {
            menuMode = mode; 
            
            if(game.lobbyMgr.isLobbyHost())
            {
                if(menuMode == 0)
                {
                    game.buttonBarUI.setButton(Enums.Ebuttons.Ebuttons_X,true,game.strings.CHANGEDETAILS);
                }
                else
                {
                    game.buttonBarUI.setButton(Enums.Ebuttons.Ebuttons_X,true,game.strings.CHOOSETRACK);
                }
                
                trackMenu.setActive(false);
                iconMenu.setActive(false);
                diffMenu.setActive(false);
                modeMenu.setActive(false);
                intensityMenu.setActive(false);
                perkMenu.setActive(false);

                trackMenu.setDrawHighlight(true);
                modeMenu.setDrawHighlight(true);
                diffMenu.setDrawHighlight(true);
                intensityMenu.setDrawHighlight(true);
                perkMenu.setDrawHighlight(true);
                
                trackMenu.setIgnoreInputs(false);
                iconMenu.setIgnoreInputs(false);

                modeMenu.setIgnoreInputs(false);
                diffMenu.setIgnoreInputs(false);
                intensityMenu.setIgnoreInputs(false);
                perkMenu.setIgnoreInputs(false);
                
                switch(menuMode)
                {
                    case (0):
                    {
                        trackMenu.setActive(true);
                        iconMenu.setActive(true);
                        break;
                    }
                    case (1):
                    {
                        modeMenu.setActive(true);
                        break;
                    }
                    case (2):
                    {
                        diffMenu.setActive(true);
                        break;
                    }
                    case (3):
                    {
                        intensityMenu.setActive(true);
                        break;
                    }
                    case (4):
                    {
                        perkMenu.setActive(true);
                        break;
                    }
                        
                }

                if(game.lobbyMgr.voipTransition())
                    return; 
            }
            else
            {
                trackMenu.setIgnoreInputs(true);
                trackMenu.setActive(true);
                iconMenu.setIgnoreInputs(true);
                iconMenu.setActive(true);

                diffMenu.setActive(true);
                diffMenu.setDrawHighlight(false);
                diffMenu.setIgnoreInputs(true);
                
                modeMenu.setActive(true);
                modeMenu.setDrawHighlight(false);
                modeMenu.setIgnoreInputs(true);

                intensityMenu.setActive(true);
                intensityMenu.setDrawHighlight(false);
                intensityMenu.setIgnoreInputs(true);

                perkMenu.setActive(true);
                perkMenu.setDrawHighlight(false);
                perkMenu.setIgnoreInputs(true);
            }
        }

        void addTrackItem(int idx)
        {
            bool matches = true;
            
            CsongSave song = game.playerMgr.getSongSave(idx);

            {
                {
                    string text;
                    string sub;
                    
                    string score = song.score.ToString();
                    game.convertNumToScore(ref score); 

                    sub = song.duration + "     " + game.strings.HighestTrackScore + ": " + score + "     " + game.strings.HighestTrackProgress + ": " + ((int)(song.percentComplete * 100)).ToString() + "% (" + game.gameMgr.getDifficultyString(song.difficulty);
                    sub += ")";

                    Color colour;
                    if(song.percentComplete == 1.0f)    
                    {
                        colour = game.colGreen;
                    }
                    else if(song.percentComplete == 0.0f)
                    {
                        colour = Color.White;
                    }
                    else
                    {
                        colour = Color.Yellow;
                    }
                    
                    
                    if(String.IsNullOrEmpty(song.artist))
                    {
                        text = song.title;
                    }
                    else
                    {
                        text = song.title + " - " + song.artist;
                    }
                    
                    if(matches)
                    {
                        trackMenu.addItem(idx, text, sub, null, false, colour, Color.White);
                    }
                    else
                    {
                        trackMenu.addItem(idx, text, sub, null, false, Color.Red, Color.Red);
                    }

                    if(matches)
                    {
                        colour = Color.White;
                    }
                    else
                    {
                        colour = Color.Red;
                    }
                    if(song.percentComplete == 1.0f)
                    {
                        iconMenu.addItem(matches ? 1 : 0, " ", " ", game.iconFile[(byte)song.difficulty+1], false, colour);
                    }
                    else
                    {
                        iconMenu.addItem(matches ? 1 : 0, " ", " ", game.iconFile[0], false, colour);
                    }
                }
            }
        }

        void processButtonPrompts()
        {
            if(gameStarted || waitingForIcanPlayThisFile)
            {
                game.buttonBarUI.setButtonActive(Enums.Ebuttons.Ebuttons_A, false);
                game.buttonBarUI.setButtonActive(Enums.Ebuttons.Ebuttons_B, false);
                game.buttonBarUI.setButtonActive(Enums.Ebuttons.Ebuttons_X, false);
                game.buttonBarUI.setButtonActive(Enums.Ebuttons.Ebuttons_Y, false);
            }
            else if(quitQuestion == true) 
            {
                game.buttonBarUI.setButtonActive(Enums.Ebuttons.Ebuttons_A, true);
                game.buttonBarUI.setButtonActive(Enums.Ebuttons.Ebuttons_B, true);
                game.buttonBarUI.setButtonActive(Enums.Ebuttons.Ebuttons_X, false);
                game.buttonBarUI.setButtonActive(Enums.Ebuttons.Ebuttons_Y, false);
            }
            else if(game.lobbyMgr.isLobbyHost())
            {
                if((game.lobbyMgr.getNumPlayersInRoom() == 2) && (trackMenu.getNumItems() > 0) && (iconMenu.getSelectedItem() != null) && (iconMenu.getSelectedItem().getVal() == 1) && (game.lobbyMgr.voipTransition() == false) && (game.onlineMgr.clientInLobby()))
                {
                    game.buttonBarUI.setButtonActive(Enums.Ebuttons.Ebuttons_A, true);
                }
                else
                {
                    game.buttonBarUI.setButtonActive(Enums.Ebuttons.Ebuttons_A, false);
                }
                
                if(game.lobbyMgr.getNumPlayersInRoom() == 1)
                {
                    game.buttonBarUI.setButton(Enums.Ebuttons.Ebuttons_Y,true,game.strings.INVITEFRIEND);
                }
                else
                {
                    game.buttonBarUI.setButtonActive(Enums.Ebuttons.Ebuttons_Y, false);
                }

                // X
                if(game.lobbyMgr.isLobbyHost())
                {
                    game.buttonBarUI.setButtonActive(Enums.Ebuttons.Ebuttons_X, true);
                }
                else
                {
                    game.buttonBarUI.setButtonActive(Enums.Ebuttons.Ebuttons_X, false);
                }
            }
            else
            {
                game.buttonBarUI.setButtonActive(Enums.Ebuttons.Ebuttons_Y, false);
            }
        }

        public void init(Game1 gamePtr)
        {
            game = gamePtr;

            trackMenu = new CUIMenu();
            trackMenu.init(game);
            trackMenu.setPosSize(game.safeX + 130, game.safeY + 70, game.width - game.safeX, game.height - (game.safeY + 380));

            iconMenu = new CUIMenu();
            iconMenu.init(game);
            iconMenu.setPosSize(game.safeX + 50, game.safeY + 70, game.width - game.safeX, game.height - (game.safeY + 380));
            iconMenu.setDrawHighlight(false);

            int yOffset = 150;

            modeMenu = new CUIMenuHoz();
            modeMenu.init(game);
            modeMenu.setPosSize(game.safeX + 300, game.safeY + 490 - yOffset, game.width - game.safeX - 600, 50);
            modeMenu.setTextScale(0.6f);
            modeMenu.setTitle(game.strings.GameMode);
            modeMenu.setTitleSize(0.6f);

            diffMenu = new CUIMenuHoz();
            diffMenu.init(game);
            diffMenu.setPosSize(game.safeX + 300, game.safeY + 540 - yOffset, game.width - game.safeX - 600, 50);
            diffMenu.setTextScale(0.6f);
            diffMenu.setTitle(game.strings.Difficulty);
            diffMenu.setTitleSize(0.6f);

            intensityMenu = new CUIMenuHoz();
            intensityMenu.init(game);
            intensityMenu.setPosSize(game.safeX + 300, game.safeY + 590 - yOffset, game.width - game.safeX - 600, 50);
            intensityMenu.setTextScale(0.6f);
            intensityMenu.setTitle(game.strings.VisualIntensity);
            intensityMenu.setTitleSize(0.6f);

            perkMenu = new CUIMenuHoz();
            perkMenu.init(game);
            perkMenu.setPosSize(game.safeX + 300, game.safeY + 640 - yOffset, game.width - game.safeX - 600, 50);
            perkMenu.setTextScale(0.6f);
            perkMenu.setTitle(game.strings.Perks);
            perkMenu.setTitleSize(0.6f);
        }

        // this is now a function, not a menu, because we can be initiated from multiple places...
        public void openLobbyRoomScreen()
        {
            game.playerMgr.setSortType(Enums.EsortType.EsortType_Title);
            game.playerMgr.sortSongsFast();
            
            game.chillMode = false; 
            game.playType = Enums.EplayType.EplayType_ChooseTrack;

            quitQuestion = false; 

            quitMenu = new CUIMenu();
            quitMenu.init(game);
            quitMenu.clearMenuItems();    
            
            int x = game.safeX;
            int y = 100; // leave space for the "are you sure" text above; 

            int safeSizeX = game.width - (game.safeX*2);
            int safeSizeY = game.height - (y*2);
	        
            quitMenu.setPosSize(x,y-100,safeSizeX,safeSizeY);
            quitMenu.addItem(0,game.strings.No,"",null,true, Microsoft.Xna.Framework.Color.White);
            quitMenu.addItem(1,game.strings.Yes,"",null,true, Microsoft.Xna.Framework.Color.White);
            game.buttonBarUI.setPCButtons(Enums.EbuttonSprite.EbuttonSprite_V,Enums.EbuttonSprite.EbuttonSprite_N);
            game.inputMgr.input[0].setPCXKey(Enums.HGEK_V);
            game.inputMgr.input[0].setPCYKey(Enums.HGEK_N);
            game.buttonBarUI.setButton(Enums.Ebuttons.Ebuttons_A,false,game.strings.STARTGAME);
            game.buttonBarUI.setButton(Enums.Ebuttons.Ebuttons_B,true,game.strings.LEAVEGAME);
            game.buttonBarUI.setButton(Enums.Ebuttons.Ebuttons_Y,false, game.strings.INVITEFRIEND);

            game.buttonBarUI.setButton(Enums.Ebuttons.Ebuttons_X,false,game.strings.CHANGEDETAILS);

            if(openFromRanking == false)
            {
                game.survivalMode = false; 
                game.bossRush = false; 

                modeMenu.clearMenuItems(); 
                modeMenu.addItem(0, game.strings.CoOp, null, true, Color.White); 
                modeMenu.addItem(1, game.strings.Head2Head, null, true, Color.White); 
                modeMenu.addItem(2, game.strings.BossRushMode, null, true, Color.White); 
                modeMenu.addItem(3, game.strings.SurvivalMode, null, true, Color.White); 


                diffMenu.clearMenuItems();
                for (int i = 0; i < 4; i++)
                {
                    diffMenu.addItem(i, game.gameMgr.getDifficultyString((Enums.Edifficulty)i), null, true, Color.White);
                }

                intensityMenu.clearMenuItems();
                intensityMenu.addItem(50, "50%", null,true,Color.White);
                intensityMenu.addItem(75, "75%", null,true,Color.White);
                intensityMenu.addItem(100, "100%", null,true,Color.White);
                intensityMenu.addItem(150, "150%", null,true,Color.White);
                intensityMenu.addItem(200, "200%", null,true,Color.White);

                perkMenu.clearMenuItems();
                perkMenu.addItem(0, game.strings.Off, null,true,Color.White);
                perkMenu.addItem(1, game.strings.On, null,true,Color.White);
                perkMenu.addItem(2, game.strings.Preset, null,true,Color.White);

                trackMenu.clearMenuItems();
                trackMenu.addItem(-1,game.strings.WaitingForPlayer, "", null, false, Color.White);

                iconMenu.clearMenuItems(); 

                game.lobbyMgr.clearConnectFlags();
                hostWaitingForClientToConnect = false;

                clientIsConnecting = false;
                clientIsConnected = false; 
                clientTrackIdx = 0; 

                gameStarted = false;

currHostIdx = -1; 

waitingForIcanPlayThisFile = false;

                setMenuMode(0);

                game.onlineMgr.setClientInLobby(true); 

                modeMenu.setSelectIdx(1); 
                diffMenu.setSelectIdx(1); 
                intensityMenu.setSelectIdx(2); 
                perkMenu.setSelectIdx(0); 

                currModeIdx = -1; 
                currDiffIdx = -1; 
                currIntensityIdx = -1; 
                currPerkIdx = -1; 


game.onlineMgr.clearLobbyScores(); 


                game.onlineMgr.sendRoomPlayerDetails();

                game.onlineMgr.closeDown(); 
            }
            else
            {
                waitingForIcanPlayThisFile = false;

                gameStarted = false; 

                updateTrackDetails();

game.onlineMgr.sendBackInLobby(); 
            }

            spotIdx = -1; 
            lastSelected = -1; 
            playTimer = 0.0f; 

            resetRoom = false; 

            clientConnectingTimer = 0.0f; 

        }
        
        public void process()
        {
            if(game.lobbyMgr.loggedIn() == false)
            {
                game.errorUI.setErrorMsg(game.strings.signOutMsg1,game.strings.signOutMsg2,Enums.EgameMode.EgameMode_MainMenu);
                game.setGameMode(Enums.EgameMode.EgameMode_Error);

                return; 
            }

        if((game.lobbyMgr.connected() == false) && (trackMenu.getNumItems() > 1))
        {
            resetRoom = true; 
        }

        if(resetRoom)
        {
            resetRoom = false; 
            clientIsConnected = false; 


game.debugMsg("======= ClobbyRoomUI: Bugging out due to lost connection"); 



            clientTrackIdx = 0; 
            hostWaitingForClientToConnect = false;

            clientIsConnecting = false;
            
            gameStarted = false; 

            trackMenu.clearMenuItems();
            trackMenu.addItem(-1,game.strings.WaitingForPlayer, "", null, false, Color.White);

            iconMenu.clearMenuItems(); 

game.onlineMgr.clearLobbyScores(); 

            clientConnectingTimer = 0.0f; 

game.spotEffectMgr.clearSpotEffects(); 

waitingForIcanPlayThisFile = false;

game.lobbyMgr.clearConnectFlags();
game.lobbyMgr.clearAllRoomFlags();

            return; 
        }

        processButtonPrompts();


            if(gameStarted)
                return; 

            if(waitingForIcanPlayThisFile)
                return; 

            setMenuMode(menuMode);

            processMenus(); 

            // Room status test
            if(game.lobbyMgr.getNumPlayersInRoom() == 0)
            {
                game.errorUI.setErrorMsg(game.strings.GameNoLongerExists,"",Enums.EgameMode.EgameMode_LobbyStart);
                game.setGameMode(Enums.EgameMode.EgameMode_Error);
                return; 
            }

            if((game.lobbyMgr.isLobbyHost()) && (game.lobbyMgr.getNumPlayersInRoom() == 2))
            {
                if(hostWaitingForClientToConnect == false)
                {
                    game.lobbyMgr.startConnectUp();
                    hostWaitingForClientToConnect = true; 

game.onlineMgr.clearConnectionDropped();
                    
                    Vector2 pos = new Vector2(game.width2, game.height2);
                    spotIdx = game.spotEffectMgr.doStampInEffect(game.strings.Connecting,null,pos,Color.White,0.0f,1.0f,0.0f,true,true);
                }
            }

            if((game.lobbyMgr.isLobbyHost() == false) && (game.lobbyMgr.isHostReadyToConnectTo()))
            {
                if(clientIsConnecting == false)
                {
                    game.lobbyMgr.startConnectUp();
                    clientIsConnecting = true; 
                    clientConnectingTimer = 0.0f; 

trackMenu.clearMenuItems();
iconMenu.clearMenuItems(); 

                    Vector2 pos = new Vector2(game.width2, game.height2);
                    spotIdx = game.spotEffectMgr.doStampInEffect(game.strings.Connecting,null,pos,Color.White,0.0f,1.0f,0.0f,true,true);

                    return; 
                }
                else if((clientIsConnecting) && (clientIsConnected == false))
                {
                    clientConnectingTimer += game.frameTimeX; 
                    if(clientConnectingTimer > 15.0f)
                    {
                        // trouble! this should not take so long! 
                        // back to the lobby. 


game.debugMsg("======= ClobbyRoomUI: Client took too long to connect 15s - leaving room"); 



                        game.lobbyMgr.disconnect();
                        game.lobbyMgr.leaveRoom();
                        game.setGameMode(Enums.EgameMode.EgameMode_LobbyStart);
                        return; 
                    }
                }

                if(game.lobbyMgr.connected())
                {
                    if(clientIsConnected == false)
                    {
                        game.spotEffectMgr.clearSpotEffect(spotIdx);
                        clientIsConnected = true;

                        game.onlineMgr.sendRoomPlayerDetails();

game.onlineMgr.clearConnectionDropped();
                    }

                    sendClientSong();
                    sendClientSong();
                    sendClientSong(); 
                }
            }

            if(quitQuestion)
            {
                quitMenu.process();

                if(game.inputMgr.input[0].isBackPressed())
                {
                    quitQuestion = false;
		            
		            game.buttonBarUI.setButton(Enums.Ebuttons.Ebuttons_A,false,game.strings.STARTGAME);
                    game.buttonBarUI.setButton(Enums.Ebuttons.Ebuttons_B,true,game.strings.LEAVEGAME);

                    return; 
                }
                else if((game.inputMgr.input[0].isSelectPressed()) && (game.lobbyMgr.voipTransition() == false)) 
                {
                    if(quitMenu.getSelectedItem().getVal() == 0)
                    {
                        quitQuestion = false;
					    game.buttonBarUI.setButton(Enums.Ebuttons.Ebuttons_A,false,game.strings.STARTGAME);
                        game.buttonBarUI.setButton(Enums.Ebuttons.Ebuttons_B,true,game.strings.LEAVEGAME);

                        return; 
                    }

                    // Leave
                    game.lobbyMgr.disconnect();
                    game.lobbyMgr.leaveRoom();
                    game.setGameMode(Enums.EgameMode.EgameMode_LobbyStart);

                    return; 
                }
            }

            if((quitQuestion == false) && (game.lobbyMgr.isLobbyHost()) && (game.inputMgr.input[0].isSelectPressed()) && game.buttonBarUI.isButtonActive(Enums.Ebuttons.Ebuttons_A))
            {
                int selected = trackMenu.getSelectedItem().getVal();

                if(selected != -1)
                {
                    CsongSave song = game.playerMgr.getSongSave(selected);
                    
                    if((game.music.canPlayFile(song)) && (game.music.validTags(song)))
                    {
                        game.onlineMgr.sendICanPlayThisFile(); 

                        waitingForIcanPlayThisFile = true; 

                        return; 
                    }

                    iCantPlayThisFile(); 

                    return; 
                }
            }

            if((quitQuestion == false) && (game.inputMgr.input[0].isYPressed()) && game.buttonBarUI.isButtonActive(Enums.Ebuttons.Ebuttons_Y))
            {
                if(game.lobbyMgr.getNumPlayersInRoom() == 2)
                    return; 

                if(game.lobbyMgr.isLobbyHost())
                {
                    game.lobbyMgr.showFriendInvites();
                }

                return; 
            }



            if(numPlayers != game.lobbyMgr.getNumPlayersInRoom())
            {
                numPlayers = game.lobbyMgr.getNumPlayersInRoom();
                listPlayers();

                if(game.lobbyMgr.getNumPlayersInRoom() == 1)
                {
                    // Back into the status where we have failed to connect.
                    clientTrackIdx = 0; 
                    hostWaitingForClientToConnect = false;

                    clientIsConnecting = false;
                    
                    gameStarted = false; 

                    trackMenu.clearMenuItems();
                    trackMenu.addItem(-1,game.strings.WaitingForPlayer, "", null, false, Color.White);

                    iconMenu.clearMenuItems(); 

game.onlineMgr.clearLobbyScores(); 

                    clientConnectingTimer = 0.0f; 

game.spotEffectMgr.clearSpotEffect(spotIdx);


waitingForIcanPlayThisFile = false;

game.lobbyMgr.clearConnectFlags();
game.lobbyMgr.clearAllRoomFlags();
                }
                else
                {
                    trackMenu.clearMenuItems();
                }

                game.debugMsg("Room players now = " + numPlayers);
            }


            if((quitQuestion == false) && (game.inputMgr.input[0].isBackPressed()) && (game.lobbyMgr.voipTransition() == false))
            {
                game.buttonBarUI.setButton(Enums.Ebuttons.Ebuttons_A,true,game.strings.OK);
                game.buttonBarUI.setButton(Enums.Ebuttons.Ebuttons_B,true,game.strings.Back);
                quitMenu.setSelectIdx(0);
                
                quitQuestion = true;

                return; 
            }


            if((trackMenu.getNumItems() > 1) && (lastSelected == trackMenu.getSelectIdx()))
            {
                playTimer += game.frameTimeX; 

                if(playTimer > 2.0f)
                {
                    playTimer = -10000f; 

                    int selected = trackMenu.getSelectedItem().getVal();

                    int pcsending = iconMenu.getSelectedItem().getVal();

                    if((selected != -1) && (pcsending == 1))
                    {
                        CsongSave song = game.playerMgr.getSongSave(selected);

                        game.music.setCurrSong(song, 0, 0.0f);
                        game.music.playSong();
                        game.music.setMusicVolume(game.masterVolume);
                    }
                }
            }
            else
            {
                playTimer = 0.0f; 
                lastSelected = trackMenu.getSelectIdx(); 
            }
        }
        
        public void draw()
        {
            bool doDetails = false; 
            
            Vector2 pos = new Vector2();
            Vector2 scale = new Vector2();

            Color col = Color.White;
            Color col2 = Game1.Color_Title;
            
            scale.X = game.width;
            scale.Y = 3;


            trackMenu.draw();
            iconMenu.draw();

            if(game.lobbyMgr.isLobbyHost() == false)
            {
                if(clientIsConnected)
                {
                    modeMenu.draw();
                    diffMenu.draw();
                    intensityMenu.draw();
                    perkMenu.draw(); 
                    doDetails = true; 
                }
            }
            else
            {
                modeMenu.draw();
                diffMenu.draw();
                intensityMenu.draw();
                perkMenu.draw(); 
                doDetails = true; 
            }

            if(doDetails)
            {
                if(menuMode == 0)
                {
                    col.A = 128;
                    col2.A = 128;
                }
            }
            else
            {
                col.A = 128;
                col2.A = 128;
            }

            pos.X = game.safeX;
            pos.Y = game.safeY + 380; 

            pos.Y -= 20; 
            game.drawString(game.strings.GAMEDETAILS,pos,0,col2,0.5f,false,false,true);

            pos.Y -= 20; 
            pos.X = 0; 
            game.sysSpriteDraw(game.spriteMgr.getSprite(Enums.Esprite.Esprite_whitePixel),pos,col,0,scale);


            // My user name
            float h = game.safeY; 
            pos.X = game.safeX; 
            pos.Y = h; 
            string label = game.lobbyMgr.getMyName();
            game.drawString(label,pos,0,Color.White,0.8f,false,false, true);

            // Other user name
            if(game.lobbyMgr.getNumPlayersInRoom() == 2)
            {
                pos.X = game.width - game.safeX; 
                pos.Y = h; 

                if(game.lobbyMgr.connected())
                {
                    label = game.lobbyMgr.getOtherName();
                }
                else
                {
                    label = "CONNECTING";
                }
                game.drawString(label,pos,0,Color.White,0.8f,false,false, true, false, true);
            }

            // Player score totals
            if(game.lobbyMgr.getNumPlayersInRoom() == 2)
            {
                pos.X = game.width2; 
                pos.Y = h; 
    
                if(game.head2head)
                {
                    pos.Y -= 10; 

                    game.drawString(game.strings.Head2HeadScore,pos,0,Game1.Color_Title,0.5f,true,false, true);

                    pos.Y += 20; 

                    label = game.onlineMgr.getHead2HeadWins(0) + " - " + game.onlineMgr.getHead2HeadWins(1);
                    game.drawString(label,pos,0,Color.White,0.5f,true,false, true);
                }
                else
                {
                    pos.Y -= 10; 

                    game.drawString(game.strings.CoopTracksCompleted,pos,0,Game1.Color_Title,0.5f,true,false, true);

                    pos.Y += 20; 

                    label = game.onlineMgr.getCoopWins(1) + " / " + game.onlineMgr.getCoopWins(0);
                    game.drawString(label,pos,0,Color.White,0.5f,true,false, true);
                }
            }

            if(menuMode != 0)
            {
                col2.A = 127;
                col.A = 127;
            }
            else
            {
                col2.A = 255;
                col.A = 255;
            }

            pos.X = game.safeX;
            pos.Y = game.safeY + 40; 
            game.drawString(game.strings.MATCHEDTRACKS,pos,0,col2,0.5f,false,false, true);

            pos.X = pos.X + (game.font.MeasureString(game.strings.MATCHEDTRACKS,0.5f) + 20);
            if(game.lobbyMgr.getNumPlayersInRoom() == 2)
            {
                string txt; 

                if(game.lobbyMgr.isLobbyHost())
                {
                    txt = game.strings.Checking + ": " + clientTrackIdx + " / " + game.onlineMgr.otherPlayerNumTracks + "    " + game.strings.Matched + ": " + trackMenu.getNumItems();
                }
                else
                {
                    txt = game.strings.Checking + ": " + clientTrackIdx + " / " + game.playerMgr.getNumSongSaves() + "    " + game.strings.Matched + ": " + trackMenu.getNumItems();
                }

                game.drawString(txt,pos,0,col,0.5f,false,false, true);
            }

            pos.X = 0;
            pos.Y -= 20; 
            game.sysSpriteDraw(game.spriteMgr.getSprite(Enums.Esprite.Esprite_whitePixel),pos,col,0,scale);


            // Connection warning
            if((game.lobbyMgr.getNumPlayersInRoom() == 2) && (iconMenu.getNumItems() > 1) && (iconMenu.getSelectedItem().getVal() == 0))
            {
                t1 -= game.frameTimeX;
                if(t1 < 0.0f)
                {
                    t1 = 1.0f;
                }
                
                Vector2 centre = new Vector2();
                
                centre.X = game.width2; 
                centre.Y = game.safeY + 470; 

                Vector2 sc = Vector2.Zero;
                Vector2 sc2 = Vector2.Zero;
                sc2.X = 0;
                sc2.Y = pos.Y - 23;

                sc.X = game.width;
                sc.Y = 25;
                game.sysSpriteDraw(game.spriteMgr.getSprite(Enums.Esprite.Esprite_whitePixelFull),sc2,Color.Black,0,sc);

                if(t1 > 0.25f)
                {
                    centre.Y -= 10; 
                    game.drawString(game.strings.voipMsg,centre,0,Color.Red,0.5f,true,true, true);
                }
            }

            if((game.lobbyMgr.getNumPlayersInRoom() == 2) && (game.onlineMgr.clientInLobby() == false))
            {
                // Client waiting to ok the song

                Vector2 centre = new Vector2();
                        
                centre.X = game.width2; 
                centre.Y = game.safeY + 350; 
                            
                Vector2 sc = Vector2.Zero;
                Vector2 sc2 = Vector2.Zero;
                sc2.X = 0;
                sc2.Y = centre.Y - 23;
                sc.X = game.width;
                sc.Y = 25;
                game.sysSpriteDraw(game.spriteMgr.getSprite(Enums.Esprite.Esprite_whitePixelFull),sc2,Color.Black,0,sc);

                centre.Y -= 10; 
                game.drawString(game.strings.WaitingForPlayer2,centre,0,Color.White,0.5f,true,true, true);
            }

            if(quitQuestion)
            {
                Vector2 scoreCentre = new Vector2();
                Vector2 scoreScale = new Vector2();

                Color Color1 = new Color(0, 0, 0, 0);

                scoreCentre.X = 0;
                scoreCentre.Y = 0;

                scoreScale.X = game.width;
                scoreScale.Y = game.height;

                Color1.A = 229;

                game.sysSpriteDraw(game.spriteMgr.getSprite(Enums.Esprite.Esprite_whitePixelFull),
                                               scoreCentre,
                                               Color1,
                                               0,
                                               scoreScale);

                quitMenu.draw();

                int w = game.width / 2;
                int h2 = game.height / 2;
                h2 -= 250; 

                scoreCentre.X = w;
                scoreCentre.Y = h2;
                game.drawString(game.strings.LEAVEGAME,scoreCentre,0f,Game1.Color_Body,0.8f,true,true, true, true);
                scoreCentre.Y += 40; 
                game.drawString(game.strings.AreYouSure,scoreCentre,0f,Game1.Color_Body,0.8f,true,true, true, true);
            }
        }

        public void checkAddNewRadioStation(string filename, string stationName, int clientIdx)
        {
        }

        public void radioMatchFromHost(int clientIdx)
        {
            addTrackItem(clientIdx); 
        }

        public void checkAddNewSongFromClient(string title, string duration, int clientIdx, int fileSize)
        {
            game.spotEffectMgr.clearSpotEffect(spotIdx);

            // check we have the song
            for(int i=0; i<game.playerMgr.getNumSongSaves(); i++)
            {
                CsongSave song = game.playerMgr.getSongSave(i);

                clientTrackIdx = clientIdx + 1; 

                if(game.song.PCAvailable || song.songSource != Enums.SongSource.PC)
                {
                    if(song.duration != duration)
                        continue; 

                    if(song.title != title)
                        continue; 

                    addTrackItem(i);
                    
                    game.onlineMgr.sendRoomSongMatch(clientIdx);
                    
                    break; 
                }
            }
        }

        public void songMatchFromHost(int clientIdx)
        {
            addTrackItem(clientIdx);
        }

        public void startGameClient(int menuIdx)
        {
            trackMenu.setSelectIdx(menuIdx);

            CmenuItem menuItem = trackMenu.getSelectedItem();
            CsongSave song = game.playerMgr.getSongSave(menuItem.getVal());

            game.music.setCurrSong(song, song.score, song.percentComplete);

game.debugMsg("Starting Game With Song = " + song.title);
            
            game.onlineMgr.setOnlineMode(Enums.EonlineMode.EonlineMode_ReadyForSync);

            gameStarted = true; 
        }

        public void setMenuSelect(int menuIdx)
        {
            trackMenu.setSelectIdx(menuIdx);
            iconMenu.setSelectIdx(menuIdx); 
        }

        public void setGameDetails()
        {
            if(game.survivalMode)
            {
                modeMenu.setSelectIdx(3); 
            }
            else if(game.bossRush)
            {
                modeMenu.setSelectIdx(2); 
            }
            else if(game.head2head)
            {
                modeMenu.setSelectIdx(1);
            }
            else
            {
                modeMenu.setSelectIdx(0); 
            }
                            
            if(game.gameIntensity == 0.5f) 
			{
				intensityMenu.setSelectIdx(0);
			}
			if(game.gameIntensity == 0.75f) 
			{
				intensityMenu.setSelectIdx(1);
			}
			if(game.gameIntensity == 1.0f) 
			{
				intensityMenu.setSelectIdx(2);
			}
        	if(game.gameIntensity == 1.5f) 
			{
				intensityMenu.setSelectIdx(3);
			}
        	if(game.gameIntensity == 2.0f) 
			{
				intensityMenu.setSelectIdx(4);
			}

            diffMenu.setSelectIdx((byte)game.gameMgr.gameDifficulty);

            perkMenu.setSelectIdx((byte)game.onlinePerkMode);

            if((game.bossRush) || (game.survivalMode))
            {
                diffMenu.setHidden(true); 
            }
            else
            {
                diffMenu.setHidden(false);
            }
        }

        public void iCantPlayThisFile()
        {
            CmenuItem menuItem = trackMenu.getSelectedItem();
            menuItem.setVal(-1);
            
            menuItem.setColour(Color.Red);
            menuItem.setSubColour(Color.Red);

            game.spotEffectMgr.doAchievement(game.strings.CantPlayTrack,null);

            if(game.onlineMgr.isHost())
            {
                waitingForIcanPlayThisFile = false; 
            }
        }

        public void iCanPlayThisFile()
        {
                waitingForIcanPlayThisFile = false;
                startGameHost();
        }
        
        public void checkCanPlayThisFile()
        {

            int selected = trackMenu.getSelectedItem().getVal();

            if(selected == -1)
            {
                iCantPlayThisFile(); 

                game.onlineMgr.sendICantPlayThisFile(); 

                return; 
            }


            CsongSave song = game.playerMgr.getSongSave(selected);

            // check if we can play the desired song
            if((game.music.canPlayFile(song)) && (game.music.validTags(song)))
            {
game.onlineMgr.sendICanPlayThisFile(); 
                return; 
            }
            
            iCantPlayThisFile();

            game.onlineMgr.sendICantPlayThisFile(); 
        }

        public void updateTrackDetails()
        {
            if(game.lobbyMgr.getNumPlayersInRoom() != 2)
                return; 

            if((game.lobbyMgr.connected() == false) || (trackMenu.getNumItems() <= 1))
                return; 

                for(int j=0; j<trackMenu.getNumItems(); j++)
                {
                    CsongSave song;
                    
                    string sub;
                    string text; 
                    
                    string score;
                    Color colour = Color.White;

                    bool matches = true;

                    CmenuItem item = trackMenu.getItem(j); 
                    CmenuItem item2 = iconMenu.getItem(j); 

                    if(item.getVal() != -1)
                    {
                        song = game.playerMgr.getSongSave(item.getVal());
                        
                        score = song.score.ToString();
                        game.convertNumToScore(ref score);
                        
                        sub = song.duration + "     " + game.strings.HighestTrackScore + ": " + score + "     " + game.strings.HighestTrackProgress + ": " + ((int)(song.percentComplete * 100)).ToString() + "%";
                        sub += " (";
                        sub += game.gameMgr.getDifficultyString(song.difficulty).ToString();
                        sub += ")";
                        
                        
                        if(song.percentComplete == 1.0f)
                        {
                            colour = game.colGreen;
                        }
                        else if(song.percentComplete == 0.0f)
                        {
                            colour = Color.White;
                        }
                        else
                        {
                            colour = Color.Yellow;
                        }
                        
                        matches = true;
                        
                        if(String.IsNullOrEmpty(song.artist))
                        {
                            text = song.title;
                        }
                        else
                        {
                            text = song.title + " - " + song.artist;
                        }
                        
                        item.setTxt(text);
                        item.setSubTxt(sub);
                        
                        item.setColour(colour);
                        item.setSubColour(colour);
                        
                        if(song.percentComplete == 1.0f)
                        {
                            item2.setSprite(game.iconFile[(byte)song.difficulty+1]);
                        }
                        else
                        {
                            item2.setSprite(game.iconFile[0]);
                        }

                        item2.setVal(matches ? 1 : 0);
                    }
                }
        }

        public int getNextSongIndex()
        {
            int idx = trackMenu.getSelectIdx() + 1; 
            if(idx == trackMenu.getNumItems())
            {
                idx = 0; 
            }

            trackMenu.setSelectIdx(idx);

            int selected = trackMenu.getSelectedItem().getVal();

            return selected; 
        }

    }
}

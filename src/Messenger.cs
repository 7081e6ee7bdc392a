/*
 * Runs an in-game chat window with several conversations. Awake sizes the per-chat counters and
 * shows only the pinned chat, and Start then fills the chats with archived history. Other code
 * queues incoming lines with Send and poses two-option questions with Ask. Each frame Update
 * delivers the queue one message at a time after a simulated typing delay, shows the reply panel
 * once the question's chat is current and idle, and refreshes unread badges, title, status and
 * scrolling. The chosen option is left in answer for callers to poll.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections.Generic;

public class Messenger : MonoBehaviour
{
    public GameObject window;
    public StoryData data;
    /// <summary>
    /// This array and the other chat and contact arrays are indexed by the same chat number.
    /// </summary>
    public GameObject[] chatViews;
    public RectTransform[] chatLists;
    public ScrollRect[] chatScrolls;
    public GameObject[] incomingPrefab;
    public Button[] contactButtons;
    public GameObject[] contactBadges;
    public TMP_Text[] contactBadgeTexts;
    public GameObject playerPrefab;

    public TMP_Text chatTitle;
    public TMP_Text statusText;
    public TMP_Text typingText;
    public GameObject replyPanel;
    public Button[] replyButtons;
    public GameObject badge;
    public TMP_Text badgeText;

    public Sounds sounds;

    /// <summary>
    /// Holds one status per chat; chats at or past its length show an empty status.
    /// </summary>
    public string[] chatStatus = { "в сети", "" };

    public bool openAtStart = true;
    /// <summary>
    /// This contact is the only one visible at start, and MoveUp keeps it first in the list.
    /// </summary>
    public int pinnedChat = 7;

    int current;
    /// <summary>
    /// Counts messages delivered per chat and not yet seen; the current chat's count is zeroed each
    /// frame while the window is open.
    /// </summary>
    int[] unread;
    /// <summary>
    /// Set when a chat's content changes; Update scrolls that chat to the bottom the next time it
    /// is both open and current.
    /// </summary>
    bool[] scrollDown;

    /// <summary>
    /// Parallel queues whose entry 0 is the message being typed; both are appended and removed
    /// together.
    /// </summary>
    List<int> queueChat = new List<int>();
    List<string> queueText = new List<string>();
    bool typing;
    float typingLeft;
    bool asking;
    int replyChat;
    string[] replyText = new string[2];

    /// <summary>
    /// Holds -1 while a question is pending and is set to the clicked option's index by
    /// OnReplyClick.
    /// </summary>
    public int answer = -1;

    void Start()
    {
        for (int i = 0; i < data.archiveText.Length; i++)
        {
            // archiveChat gives each archive line its chat, and archiveFromMe picks the player
            // bubble instead of that chat's incoming one.
            int chatIndex = data.archiveChat[i];
            GameObject bubble = incomingPrefab[chatIndex];
            if (data.archiveFromMe[i])
            {
                bubble = playerPrefab;
            }
            Instantiate(bubble, chatLists[chatIndex]).
                GetComponentInChildren<TMP_Text>().text = data.archiveText[i];
            MoveUp(chatIndex);
            scrollDown[chatIndex] = true;
        }

        // This second archive goes into chat 0 only.
        for (int i = 0; i < data.andreiArchiveText.Length; i++)
        {
            GameObject bubble = incomingPrefab[0];
            if (data.andreiArchiveFromMe[i])
            {
                bubble = playerPrefab;
            }
            Instantiate(bubble, chatLists[0]).
                GetComponentInChildren<TMP_Text>().text = data.andreiArchiveText[i];
            MoveUp(0);
            scrollDown[0] = true;
        }

        if (openAtStart && !Intro.playing)
        {
            OnIconClick();
        }
    }

    void Awake()
    {
        // The arrays are created before ShowChat because ShowChat writes scrollDown.
        unread = new int[chatLists.Length];
        scrollDown = new bool[chatLists.Length];
        window.SetActive(false);
        replyPanel.SetActive(false);
        ShowChat(pinnedChat);
        for (int i = 0; i < contactButtons.Length; i++)
        {
            contactButtons[i].gameObject.SetActive(i == pinnedChat);
        }
    }

    public void Send(int chat, string text)
    {
        queueChat.Add(chat);
        queueText.Add(text);
    }

    public int UnreadCount()
    {
        int sum = 0;
        for (int i = 0; i < unread.Length; i++)
        {
            sum += unread[i];
        }
        return sum;
    }

    public bool Busy()
    {
        return typing || queueChat.Count > 0;
    }

    /// <summary>
    /// Ask only stores the question; Update shows the panel once all queued messages are delivered
    /// and replyChat is current.
    /// </summary>
    public void Ask(int chat, string a, string b)
    {
        replyChat = chat;
        replyText[0] = a;
        replyText[1] = b;
        answer = -1;
        asking = true;
    }

    public void CancelAsk()
    {
        asking = false;
        replyPanel.SetActive(false);
    }

    public bool Asking()
    {
        return asking;
    }

    public void SetStatus(int chat, string text)
    {
        chatStatus[chat] = text;
    }

    public void OnIconClick()
    {
        window.SetActive(true);
        window.transform.SetAsLastSibling();
        ShowChat(current);
    }

    public void OnContactClick(int chat)
    {
        ShowChat(chat);
    }

    /// <summary>
    /// Clicks are ignored unless a question is pending, so a stale click can't post a second reply.
    /// </summary>
    public void OnReplyClick(int index)
    {
        if (!asking)
        {
            return;
        }
        asking = false;
        answer = index;
        replyPanel.SetActive(false);
        Instantiate(playerPrefab, chatLists[replyChat]).
            GetComponentInChildren<TMP_Text>().text = replyText[index];
        scrollDown[replyChat] = true;
    }

    /// <summary>
    /// The contact is revealed and put first, then the pinned contact is moved in front of it, so
    /// the pinned chat stays on top and the latest active chat comes second.
    /// </summary>
    void MoveUp(int chat)
    {
        contactButtons[chat].gameObject.SetActive(true);
        contactButtons[chat].transform.SetAsFirstSibling();
        contactButtons[pinnedChat].transform.SetAsFirstSibling();
    }

    void ShowChat(int chat)
    {
        current = chat;
        for (int i = 0; i < chatViews.Length; i++)
        {
            chatViews[i].SetActive(i == chat);
            // The selected chat's contact button is disabled to mark it as open.
            contactButtons[i].interactable = i != chat;
        }
        scrollDown[chat] = true;
    }

    void Update()
    {
        // M toggles the window. It is ignored while paused, during the intro, or when the object
        // holding the window is inactive.
        if (!PauseMenu.paused && !Intro.playing && Input.GetKeyDown(KeyCode.M) &&
            window.transform.parent.gameObject.activeInHierarchy)
        {
            if (window.activeSelf)
            {
                window.SetActive(false);
            } else
            {
                OnIconClick();
            }
        }

        bool opened = window.activeInHierarchy;

        if (!typing && queueChat.Count > 0)
        {
            typing = true;
            // The typing delay is 0.02 s per character, capped at 3 s: 100 characters wait 2 s,
            // and 200 would wait 4 s but are cut to 3. It counts down in scaled time, so it stops
            // when the time scale is 0.
            typingLeft = 0.02f * queueText[0].Length;
            if (typingLeft > 3.0f)
            {
                typingLeft = 3.0f;
            }
        }

        typingText.text = "";
        if (typing)
        {
            int chat = queueChat[0];
            if (chat == current)
            {
                typingText.text = data.chatName[chat] + " печатает…";
            }
            typingLeft -= Time.deltaTime;
            if (typingLeft <= 0)
            {
                Instantiate(incomingPrefab[chat], chatLists[chat]).
                    GetComponentInChildren<TMP_Text>().text = queueText[0];
                scrollDown[chat] = true;

                // The message counts as unread even when its chat is on screen; the reset below
                // clears it on the same frame if the window is open.
                unread[chat]++;
                MoveUp(chat);
                queueChat.RemoveAt(0);
                queueText.RemoveAt(0);
                typing = false;
                if (sounds != null)
                {
                    sounds.Play(sounds.hint);
                }
            }
        }

        // На вопрос отвечают в ИСХОДНОМ чате — чат мог смениться
        replyPanel.SetActive(asking && !typing && queueChat.Count == 0 && current == replyChat);
        // Button texts are refreshed only while the panel is visible, with button i showing option
        // i.
        if (replyPanel.activeSelf)
        {
            for (int i = 0; i < replyButtons.Length; i++)
            {
                replyButtons[i].GetComponentInChildren<TMP_Text>().text = replyText[i];
            }
        }

        if (opened)
        {
            unread[current] = 0;
        }

        int total = 0;
        for (int i = 0; i < unread.Length; i++)
        {
            contactBadges[i].SetActive(unread[i] > 0);
            contactBadgeTexts[i].text = unread[i].ToString();
            total += unread[i];
        }

        badge.SetActive(total > 0);
        badgeText.text = total.ToString();
        chatTitle.text = data.chatName[current];

        statusText.text = "";
        if (current < chatStatus.Length)
        {
            statusText.text = chatStatus[current];
        }

        if (opened && scrollDown[current])
        {
            scrollDown[current] = false;
            // The layout is rebuilt first so the content height includes bubbles added this frame;
            // otherwise position 0 would point at the old bottom.
            LayoutRebuilder.ForceRebuildLayoutImmediate(chatLists[current]);
            chatScrolls[current].verticalNormalizedPosition = 0.0f;
        }
    }
}

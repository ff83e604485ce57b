/*
 * Holds the user-facing wording of a tray helper in sixteen languages, plus a separate enum of the
 * helper's run states. `Texts.All` maps a culture key to a string array, and the integer constants
 * below it are the positions within that array, so a message is read as `All[key][index]`. Every
 * array must keep the same order as the constants, because nothing ties an entry to its meaning
 * except its position. `State` is a separate numbering and does not line up with the text indices.
 */
using System;
using System.Collections.Generic;

namespace BriviLia
{
    /// <summary>
    /// Static holder with no behaviour of its own: the dictionary is built by the static
    /// initializer the first time any member of `Texts` is touched. The index constants are
    /// compile-time constants and are copied into calling code, so reading them does not trigger
    /// that initialization.
    /// </summary>
    internal static class Texts
    {
        /// <summary>
        /// Keys are culture names such as "de", "pt-BR" and "zh-CN". The dictionary uses the
        /// default ordinal, case-sensitive comparer, so "EN" or "pt-br" will not match, and the
        /// indexer throws KeyNotFoundException for an absent key. Each array here holds nineteen
        /// entries, positions 0 through 18, matching the constants below. A new language must
        /// supply all nineteen in the same order, or a lookup by a high index throws
        /// IndexOutOfRangeException. The field is readonly, but the dictionary and its arrays can
        /// still be changed at run time.
        /// </summary>
        public static readonly Dictionary<string, string[]> All = new Dictionary<string, string[]>
        {
            { "de", new[] {
                "BriviLia startet …",
                "BriviLia läuft – bereit für den TORRIZO Mod Hub.",
                "Lass die App geöffnet (auch unten im Infobereich), solange du im TORRIZO Mod Hub installierst oder das Spiel startest. Beenden stoppt den BriviLia.",
                "Ein anderes Programm belegt Port 18765. Bitte dieses Programm beenden und „Neu starten“ wählen.",
                "Der BriviLia ist gestoppt.",
                "TORRIZO Mod Hub öffnen",
                "In den Infobereich",
                "Neu starten",
                "Beenden",
                "Der BriviLia läuft im Infobereich weiter.",
                "Anzeigen",
                "Ungültiger Aufruf. Der BriviLia wurde nicht gestartet.",
                "Programmdateien fehlen. Bitte den BriviLia neu installieren.",
                "Ein älteres BriviLia-Fenster läuft bereits. Es wird weiter genutzt.",
                "Update auf Version {0} verfügbar.",
                "Jetzt aktualisieren",
                "Update wird geladen und geprüft …",
                "Update wird installiert. Der BriviLia startet danach neu.",
                "Update fehlgeschlagen ({0}). Bitte später erneut versuchen."
            } },
            { "en", new[] {
                "BriviLia is starting …",
                "BriviLia is running – ready for the TORRIZO Mod Hub.",
                "Keep the app open (also in the notification area) while you install from the TORRIZO Mod Hub or launch the game. Quit stops BriviLia.",
                "Another program is using port 18765. Please close that program and choose “Restart”.",
                "BriviLia is stopped.",
                "Open TORRIZO Mod Hub",
                "Hide to notification area",
                "Restart",
                "Quit",
                "BriviLia keeps running in the notification area.",
                "Show",
                "Invalid request. BriviLia was not started.",
                "Program files are missing. Please reinstall BriviLia.",
                "An older BriviLia window is already running and will be used.",
                "Update to version {0} available.",
                "Update now",
                "Downloading and verifying update …",
                "Installing update. BriviLia will restart afterwards.",
                "Update failed ({0}). Please try again later."
            } },
            { "fr", new[] {
                "BriviLia démarre …",
                "BriviLia est actif – prêt pour l’TORRIZO Mod Hub.",
                "Laisse l’application ouverte (aussi dans la zone de notification) pendant que tu installes depuis l’TORRIZO Mod Hub ou lances le jeu. Quitter arrête BriviLia.",
                "Un autre programme utilise le port 18765. Ferme-le puis choisis « Redémarrer ».",
                "BriviLia est arrêté.",
                "Ouvrir l’TORRIZO Mod Hub",
                "Réduire dans la zone de notification",
                "Redémarrer",
                "Quitter",
                "BriviLia continue de fonctionner dans la zone de notification.",
                "Afficher",
                "Appel non valide. BriviLia n’a pas été démarré.",
                "Des fichiers du programme manquent. Réinstalle BriviLia.",
                "Une ancienne fenêtre BriviLia est déjà active et sera utilisée.",
                "Mise à jour vers la version {0} disponible.",
                "Mettre à jour",
                "Téléchargement et vérification de la mise à jour …",
                "Installation de la mise à jour. BriviLia redémarrera ensuite.",
                "Échec de la mise à jour ({0}). Réessaie plus tard."
            } },
            { "pl", new[] {
                "BriviLia uruchamia się …",
                "BriviLia działa – gotowy dla TORRIZO Mod Hub.",
                "Nie zamykaj aplikacji (może być w obszarze powiadomień), gdy instalujesz z TORRIZO Mod Hub lub uruchamiasz grę. Zakończ zatrzymuje BriviLia.",
                "Inny program używa portu 18765. Zamknij go i wybierz „Uruchom ponownie”.",
                "BriviLia jest zatrzymany.",
                "Otwórz TORRIZO Mod Hub",
                "Ukryj w obszarze powiadomień",
                "Uruchom ponownie",
                "Zakończ",
                "BriviLia działa dalej w obszarze powiadomień.",
                "Pokaż",
                "Nieprawidłowe wywołanie. BriviLia nie został uruchomiony.",
                "Brakuje plików programu. Zainstaluj BriviLia ponownie.",
                "Starsze okno BriviLia już działa i zostanie użyte.",
                "Dostępna aktualizacja do wersji {0}.",
                "Aktualizuj teraz",
                "Pobieranie i sprawdzanie aktualizacji …",
                "Instalowanie aktualizacji. BriviLia uruchomi się potem ponownie.",
                "Aktualizacja nie powiodła się ({0}). Spróbuj ponownie później."
            } },
            { "nl", new[] {
                "BriviLia start …",
                "BriviLia draait – klaar voor de TORRIZO Mod Hub.",
                "Laat de app open (ook in het systeemvak) zolang je vanuit de TORRIZO Mod Hub installeert of het spel start. Afsluiten stopt BriviLia.",
                "Een ander programma gebruikt poort 18765. Sluit dat programma en kies „Opnieuw starten”.",
                "BriviLia is gestopt.",
                "TORRIZO Mod Hub openen",
                "Naar het systeemvak",
                "Opnieuw starten",
                "Afsluiten",
                "BriviLia blijft in het systeemvak draaien.",
                "Tonen",
                "Ongeldige aanroep. BriviLia is niet gestart.",
                "Programmabestanden ontbreken. Installeer BriviLia opnieuw.",
                "Een ouder BriviLia-venster draait al en wordt gebruikt.",
                "Update naar versie {0} beschikbaar.",
                "Nu bijwerken",
                "Update wordt gedownload en gecontroleerd …",
                "Update wordt geïnstalleerd. BriviLia start daarna opnieuw.",
                "Update mislukt ({0}). Probeer het later opnieuw."
            } },
            { "es", new[] {
                "BriviLia se está iniciando …",
                "BriviLia está en marcha: listo para el TORRIZO Mod Hub.",
                "Deja la aplicación abierta (también en el área de notificación) mientras instalas desde el TORRIZO Mod Hub o inicias el juego. Salir detiene BriviLia.",
                "Otro programa usa el puerto 18765. Ciérralo y elige «Reiniciar».",
                "BriviLia está detenido.",
                "Abrir TORRIZO Mod Hub",
                "Ocultar en el área de notificación",
                "Reiniciar",
                "Salir",
                "BriviLia sigue funcionando en el área de notificación.",
                "Mostrar",
                "Llamada no válida. BriviLia no se ha iniciado.",
                "Faltan archivos del programa. Vuelve a instalar BriviLia.",
                "Ya hay una ventana antigua de BriviLia en marcha y se usará.",
                "Actualización a la versión {0} disponible.",
                "Actualizar ahora",
                "Descargando y verificando la actualización …",
                "Instalando la actualización. BriviLia se reiniciará después.",
                "La actualización ha fallado ({0}). Inténtalo de nuevo más tarde."
            } },
            { "it", new[] {
                "BriviLia si sta avviando …",
                "BriviLia è attivo: pronto per l’TORRIZO Mod Hub.",
                "Lascia aperta l’app (anche nell’area di notifica) mentre installi dall’TORRIZO Mod Hub o avvii il gioco. Esci arresta BriviLia.",
                "Un altro programma usa la porta 18765. Chiudilo e scegli «Riavvia».",
                "BriviLia è fermo.",
                "Apri TORRIZO Mod Hub",
                "Riduci nell’area di notifica",
                "Riavvia",
                "Esci",
                "BriviLia continua a funzionare nell’area di notifica.",
                "Mostra",
                "Richiesta non valida. BriviLia non è stato avviato.",
                "Mancano file del programma. Reinstalla BriviLia.",
                "Una vecchia finestra di BriviLia è già attiva e verrà usata.",
                "Aggiornamento alla versione {0} disponibile.",
                "Aggiorna ora",
                "Download e verifica dell’aggiornamento …",
                "Installazione dell’aggiornamento. BriviLia si riavvierà al termine.",
                "Aggiornamento non riuscito ({0}). Riprova più tardi."
            } },
            { "pt-BR", new[] {
                "O BriviLia está iniciando …",
                "O BriviLia está em execução – pronto para o TORRIZO Mod Hub.",
                "Mantenha o app aberto (também na área de notificação) enquanto instala pelo TORRIZO Mod Hub ou inicia o jogo. Sair encerra o BriviLia.",
                "Outro programa está usando a porta 18765. Feche esse programa e escolha “Reiniciar”.",
                "O BriviLia está parado.",
                "Abrir o TORRIZO Mod Hub",
                "Ocultar na área de notificação",
                "Reiniciar",
                "Sair",
                "O BriviLia continua em execução na área de notificação.",
                "Mostrar",
                "Chamada inválida. O BriviLia não foi iniciado.",
                "Faltam arquivos do programa. Reinstale o BriviLia.",
                "Uma janela antiga do BriviLia já está em execução e será usada.",
                "Atualização para a versão {0} disponível.",
                "Atualizar agora",
                "Baixando e verificando a atualização …",
                "Instalando a atualização. O BriviLia será reiniciado em seguida.",
                "A atualização falhou ({0}). Tente novamente mais tarde."
            } },
            { "pt-PT", new[] {
                "O BriviLia está a iniciar …",
                "O BriviLia está em execução – pronto para o TORRIZO Mod Hub.",
                "Mantém a aplicação aberta (também na área de notificação) enquanto instalas a partir do TORRIZO Mod Hub ou inicias o jogo. Sair termina o BriviLia.",
                "Outro programa está a usar a porta 18765. Fecha esse programa e escolhe “Reiniciar”.",
                "O BriviLia está parado.",
                "Abrir o TORRIZO Mod Hub",
                "Ocultar na área de notificação",
                "Reiniciar",
                "Sair",
                "O BriviLia continua em execução na área de notificação.",
                "Mostrar",
                "Chamada inválida. O BriviLia não foi iniciado.",
                "Faltam ficheiros do programa. Reinstala o BriviLia.",
                "Uma janela antiga do BriviLia já está em execução e será usada.",
                "Atualização para a versão {0} disponível.",
                "Atualizar agora",
                "A transferir e verificar a atualização …",
                "A instalar a atualização. O BriviLia reinicia em seguida.",
                "A atualização falhou ({0}). Tenta novamente mais tarde."
            } },
            { "ru", new[] {
                "BriviLia запускается …",
                "BriviLia работает и готов к работе с TORRIZO Mod Hub.",
                "Не закрывайте приложение (оно может быть в области уведомлений), пока устанавливаете из TORRIZO Mod Hub или запускаете игру. «Выход» останавливает BriviLia.",
                "Порт 18765 занят другой программой. Закройте её и выберите «Перезапустить».",
                "BriviLia остановлен.",
                "Открыть TORRIZO Mod Hub",
                "Свернуть в область уведомлений",
                "Перезапустить",
                "Выход",
                "BriviLia продолжает работать в области уведомлений.",
                "Показать",
                "Недопустимый вызов. BriviLia не запущен.",
                "Отсутствуют файлы программы. Переустановите BriviLia.",
                "Уже работает старое окно BriviLia, оно будет использовано.",
                "Доступно обновление до версии {0}.",
                "Обновить сейчас",
                "Загрузка и проверка обновления …",
                "Установка обновления. Затем BriviLia перезапустится.",
                "Не удалось обновить ({0}). Повторите попытку позже."
            } },
            { "uk", new[] {
                "BriviLia запускається …",
                "BriviLia працює і готовий до роботи з TORRIZO Mod Hub.",
                "Не закривайте застосунок (він може бути в області сповіщень), поки встановлюєте з TORRIZO Mod Hub або запускаєте гру. «Вихід» зупиняє BriviLia.",
                "Порт 18765 зайнятий іншою програмою. Закрийте її та виберіть «Перезапустити».",
                "BriviLia зупинено.",
                "Відкрити TORRIZO Mod Hub",
                "Згорнути в область сповіщень",
                "Перезапустити",
                "Вихід",
                "BriviLia продовжує працювати в області сповіщень.",
                "Показати",
                "Недопустимий виклик. BriviLia не запущено.",
                "Бракує файлів програми. Перевстановіть BriviLia.",
                "Уже працює старе вікно BriviLia, його буде використано.",
                "Доступне оновлення до версії {0}.",
                "Оновити зараз",
                "Завантаження й перевірка оновлення …",
                "Встановлення оновлення. Потім BriviLia перезапуститься.",
                "Не вдалося оновити ({0}). Спробуйте пізніше."
            } },
            { "tr", new[] {
                "BriviLia başlatılıyor …",
                "BriviLia çalışıyor – TORRIZO Mod Hub için hazır.",
                "TORRIZO Mod Hub’dan yükleme yaparken veya oyunu başlatırken uygulamayı açık bırak (bildirim alanında da olabilir). Çıkış BriviLia’ı durdurur.",
                "Başka bir program 18765 numaralı bağlantı noktasını kullanıyor. O programı kapat ve „Yeniden başlat“ı seç.",
                "BriviLia durduruldu.",
                "TORRIZO Mod Hub’ı aç",
                "Bildirim alanına gizle",
                "Yeniden başlat",
                "Çıkış",
                "BriviLia bildirim alanında çalışmaya devam ediyor.",
                "Göster",
                "Geçersiz çağrı. BriviLia başlatılmadı.",
                "Program dosyaları eksik. Lütfen BriviLia’ı yeniden yükle.",
                "Eski bir BriviLia penceresi zaten çalışıyor ve kullanılacak.",
                "{0} sürümüne güncelleme mevcut.",
                "Şimdi güncelle",
                "Güncelleme indiriliyor ve doğrulanıyor …",
                "Güncelleme yükleniyor. BriviLia ardından yeniden başlayacak.",
                "Güncelleme başarısız oldu ({0}). Lütfen daha sonra tekrar dene."
            } },
            { "cs", new[] {
                "BriviLia se spouští …",
                "BriviLia běží – připraven pro TORRIZO Mod Hub.",
                "Nechte aplikaci otevřenou (i v oznamovací oblasti), dokud instalujete z TORRIZO Mod Hub nebo spouštíte hru. Ukončit BriviLia zastaví.",
                "Port 18765 používá jiný program. Ukončete ho a zvolte „Restartovat“.",
                "BriviLia je zastaven.",
                "Otevřít TORRIZO Mod Hub",
                "Skrýt do oznamovací oblasti",
                "Restartovat",
                "Ukončit",
                "BriviLia dál běží v oznamovací oblasti.",
                "Zobrazit",
                "Neplatné volání. BriviLia nebyl spuštěn.",
                "Chybí soubory programu. Nainstalujte BriviLia znovu.",
                "Starší okno BriviLia už běží a bude použito.",
                "K dispozici je aktualizace na verzi {0}.",
                "Aktualizovat nyní",
                "Stahování a ověřování aktualizace …",
                "Instalace aktualizace. BriviLia se poté restartuje.",
                "Aktualizace se nezdařila ({0}). Zkuste to později znovu."
            } },
            { "ro", new[] {
                "BriviLia pornește …",
                "BriviLia rulează – pregătit pentru TORRIZO Mod Hub.",
                "Lasă aplicația deschisă (și în zona de notificare) cât timp instalezi din TORRIZO Mod Hub sau pornești jocul. Ieșire oprește BriviLia.",
                "Alt program folosește portul 18765. Închide acel program și alege „Repornește”.",
                "BriviLia este oprit.",
                "Deschide TORRIZO Mod Hub",
                "Ascunde în zona de notificare",
                "Repornește",
                "Ieșire",
                "BriviLia rulează în continuare în zona de notificare.",
                "Afișează",
                "Apel nevalid. BriviLia nu a fost pornit.",
                "Lipsesc fișiere ale programului. Reinstalează BriviLia.",
                "O fereastră BriviLia mai veche rulează deja și va fi folosită.",
                "Actualizare la versiunea {0} disponibilă.",
                "Actualizează acum",
                "Se descarcă și se verifică actualizarea …",
                "Se instalează actualizarea. BriviLia va reporni apoi.",
                "Actualizarea a eșuat ({0}). Încearcă din nou mai târziu."
            } },
            { "zh-CN", new[] {
                "BriviLia 正在启动 …",
                "BriviLia 正在运行，可配合 TORRIZO Mod Hub 使用。",
                "从 TORRIZO Mod Hub 安装或启动游戏时，请保持此应用打开（也可在通知区域中）。“退出”会停止 BriviLia。",
                "端口 18765 被其他程序占用。请关闭该程序后选择“重新启动”。",
                "BriviLia 已停止。",
                "打开 TORRIZO Mod Hub",
                "隐藏到通知区域",
                "重新启动",
                "退出",
                "BriviLia 在通知区域中继续运行。",
                "显示",
                "无效调用。BriviLia 未启动。",
                "程序文件缺失。请重新安装 BriviLia。",
                "旧版 BriviLia 窗口已在运行，将继续使用它。",
                "可更新到版本 {0}。",
                "立即更新",
                "正在下载并验证更新 …",
                "正在安装更新。之后 BriviLia 将重新启动。",
                "更新失败（{0}）。请稍后重试。"
            } },
            { "ja", new[] {
                "BriviLia を起動しています …",
                "BriviLia を実行中です。TORRIZO Mod Hub を使用できます。",
                "TORRIZO Mod Hub からインストールしたりゲームを起動したりする間は、アプリを開いたままにしてください（通知領域でも可）。「終了」で BriviLia が停止します。",
                "ポート 18765 は別のプログラムが使用中です。そのプログラムを終了してから「再起動」を選んでください。",
                "BriviLia は停止しています。",
                "TORRIZO Mod Hub を開く",
                "通知領域に隠す",
                "再起動",
                "終了",
                "BriviLia は通知領域で実行を続けています。",
                "表示",
                "無効な呼び出しです。BriviLia は起動されていません。",
                "プログラムファイルが見つかりません。BriviLia を再インストールしてください。",
                "以前の BriviLia ウィンドウが既に実行中のため、それを使用します。",
                "バージョン {0} へのアップデートがあります。",
                "今すぐアップデート",
                "アップデートをダウンロードして検証しています …",
                "アップデートをインストールしています。その後 BriviLia が再起動します。",
                "アップデートに失敗しました（{0}）。後でもう一度お試しください。"
            } },
        };

        /// <summary>
        /// Position 0, the first entry of every array. For example, `All["en"][Starting]` yields
        /// "BriviLia is starting …".
        /// </summary>
        public const int Starting = 0;
        /// <summary>
        /// Position 1, the ready message shown once the helper is serving requests.
        /// </summary>
        public const int Running = 1;
        /// <summary>
        /// Position 2, the longer guidance telling the user to keep the app open during installs
        /// and game launch. Each translation names the quit action in its own wording, so renaming
        /// the `Quit` label in one language means updating this sentence too.
        /// </summary>
        public const int Hint = 2;
        /// <summary>
        /// Position 3. The port number is written literally into all sixteen translations rather
        /// than formatted in, so changing the port means editing every one. The sentence also
        /// quotes the restart label by its text, which must match the language's entry at
        /// `Restart`.
        /// </summary>
        public const int PortBusy = 3;
        /// <summary>
        /// Position 4, the status text once the helper is no longer serving.
        /// </summary>
        public const int Stopped = 4;
        /// <summary>
        /// Position 5, the label for the action that opens the hub.
        /// </summary>
        public const int OpenHub = 5;
        /// <summary>
        /// Position 6, the label for hiding the window into the notification area. It is paired
        /// with `Show` at position 10, which brings the window back.
        /// </summary>
        public const int ToTray = 6;
        /// <summary>
        /// Position 7, the restart label. The port-busy text at position 3 quotes this exact
        /// wording.
        /// </summary>
        public const int Restart = 7;
        /// <summary>
        /// Position 8, the quit label. The hint at position 2 refers to it by name.
        /// </summary>
        public const int Quit = 8;
        /// <summary>
        /// Position 9, the notice that the helper keeps running after its window is hidden.
        /// </summary>
        public const int TrayInfo = 9;
        /// <summary>
        /// Position 10, the label that brings the window back from the notification area.
        /// </summary>
        public const int Show = 10;
        /// <summary>
        /// Position 11, the message for a start request the helper rejects; its wording says the
        /// helper was not started.
        /// </summary>
        public const int Invalid = 11;
        /// <summary>
        /// Position 12, the message for missing program files, asking for a reinstall. This is not
        /// the same number as `State.Missing`, which is 5.
        /// </summary>
        public const int Missing = 12;
        /// <summary>
        /// Position 13, the message saying an older window is already running and will be used in
        /// place of this one.
        /// </summary>
        public const int Foreign = 13;
        /// <summary>
        /// Position 14, a composite format string with one `{0}` slot for the offered version, so
        /// it must go through `string.Format` or similar. Shown raw, the user sees the literal
        /// "{0}". In the Turkish and Chinese entries the slot sits at a different place in the
        /// sentence, which the format call handles by name, not by position.
        /// </summary>
        public const int UpdateAvailable = 14;
        /// <summary>
        /// Position 15, the button label that starts an offered update.
        /// </summary>
        public const int UpdateNow = 15;
        /// <summary>
        /// Position 16, the progress text while the update is downloaded and checked.
        /// </summary>
        public const int UpdateLoading = 16;
        /// <summary>
        /// Position 17, the text shown while the update installs. Its wording tells the user the
        /// helper will restart afterwards.
        /// </summary>
        public const int UpdateInstalling = 17;
        /// <summary>
        /// Position 18, a composite format string whose `{0}` slot takes the failure detail. Any
        /// literal brace added to a translation must be doubled as `{{` or `}}`, or `string.Format`
        /// throws FormatException. The highest index, so every array needs at least nineteen
        /// entries for this lookup to succeed.
        /// </summary>
        public const int UpdateFailed = 18;
    }

    /// <summary>
    /// The run states numbered 0 to 5 in declaration order, independent of the text indices above.
    /// Casting a state to int to pick a text only works by coincidence for some values.
    /// `(int)State.PortBusy` is 3, which matches `Texts.PortBusy`. `(int)State.Missing` is 5, which
    /// selects the OpenHub label, while the missing-files text sits at 12. `(int)State.External` is
    /// 2, which selects the hint.
    /// </summary>
    internal enum State
    {
        /// <summary>
        /// Value 0 and therefore the default of an unassigned `State` field.
        /// </summary>
        Starting,
        Running,
        /// <summary>
        /// Value 2. The `Texts` table has no entry named for this state.
        /// </summary>
        External,
        /// <summary>
        /// Value 3; the matching message is `Texts.PortBusy`, which also happens to be 3.
        /// </summary>
        PortBusy,
        /// <summary>
        /// Value 4; the matching message is `Texts.Stopped`, which is also 4.
        /// </summary>
        Stopped,
        /// <summary>
        /// Value 5. The matching message is `Texts.Missing` at 12, so this state needs an explicit
        /// mapping rather than a cast to pick its text.
        /// </summary>
        Missing
    }
}
